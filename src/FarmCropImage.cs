/*
 * Visual for one farm plot's crop. A Complete crop emits particles and bounces in a loop, a
 * Growing crop stops both, and any other state changes nothing.
 */
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.Animation;
using UnityEngine.UI;

public class FarmCropImage : MonoBehaviour
{
	public Image m_CropSprite;
	public BPParticleSystem m_Particles;

	private bool m_AnimCrop;
	private float m_offset;

	public void SetState( FarmCropView.CropState newState, int plotID )
	{
		// Staggers plots, e.g. plot 3 waits 0.6 s before its first bounce, so neighbouring crops
		// do not pulse together.
		m_offset = (float)plotID / 5.0f;

		switch( newState )
		{
			case FarmCropView.CropState.Complete:
				m_CropSprite.color = Color.white;
				m_Particles.StartEmitting( true );
				StartAnimatingCrop();
			break;
			
			case FarmCropView.CropState.Growing:
				m_CropSprite.color = Color.white;
				m_Particles.StopEmitting();
				StopAnimatingCrop();
			break;
		}
	}
	
	private void StartAnimatingCrop()
	{
		m_AnimCrop = true;
		VelrilixTimer.SetTimeout( m_offset, AnimateCrop );
	}
	
	private void AnimateCrop()
	{
		// Each bounce passes this method as its completion, so the loop repeats until
		// StopAnimatingCrop clears the flag or the component is destroyed. Unity's null check
		// catches the destroyed case.
		if( this != null && m_AnimCrop )
		{
			VelrilixAnim.Get().BounceScale( m_CropSprite.gameObject, Vector3.one, Vector3.one * 1.2f, 0.3f, 0.7f, AnimateCrop );
		}
	}
	
	private void StopAnimatingCrop()
	{
		m_AnimCrop = false;
	}
}
