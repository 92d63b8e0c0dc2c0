/*
 * Displays a crop planted on a plot and swaps its artwork as it grows. When the plot reports the
 * crop done, every image switches to a completed look. Setup links the crop to the plot controller
 * and plot index, requests the Growing state and loads the first growth image. After that, the
 * owning plot polls SetImagesBasedOnGrowth and SetState. The plot controller reports growth
 * progress as a fraction, and that fraction picks one of the crop's growth image paths.
 */
using System;
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;

public class FarmCropView : MonoBehaviour
{
	public enum CropState
	{
		Growing,
		Complete
	}

	public CropState m_State;
	public FarmCropImage[] m_CropImages;

	public RDFarmCrop m_CropData;

	private FarmPlotController m_PlotController;
	private int m_PlotIndex = -1;
	/// <summary>
	/// The value -1 means no growth image has been loaded yet, so the first call to
	/// SetImagesBasedOnGrowth always loads one.
	/// </summary>
	private int m_GrowthImageIndex = -1;

	public void Setup( FarmPlotController plotController, RDFarmCrop cropData, int plotIndex )
	{
		m_PlotController = plotController;
		m_CropData = cropData;
		m_PlotIndex = plotIndex;

		CropState newState = CropState.Growing;
		SetState( newState );
        SetImagesBasedOnGrowth();
	}

	public void SetImageMaterials( Material mat )
	{
		for ( int i = 0; i < m_CropImages.Length; i++ )
		{
			m_CropImages[i].m_CropSprite.material = mat;
		}
	}

	public void SetImagesBasedOnGrowth()
	{
		int maxImages = m_CropData.growthImages.Count;
		// Once the last image is showing, the method stops asking for progress and stops loading.
		if(m_GrowthImageIndex >= maxImages - 1)
		{
			return;
		}

		float lerp = m_PlotController.GetLerpForCropGrowth( m_PlotIndex, m_CropData );
		// With 4 growth images, a fraction of 0.5 gives (int)1.5 = 1, and a fraction of 1.0 gives
		// 3; Min caps any fraction above 1 at the last image.
		int imageIndex = Mathf.Min( (int)(lerp * (maxImages - 1)), maxImages - 1 );

		// A load starts only when the index changes, so repeated polls at the same stage load
		// nothing.
		if ( m_GrowthImageIndex != imageIndex )
		{
			m_GrowthImageIndex = imageIndex;
			BingoPop.Get().Resources.LoadSprite( m_CropData.growthImages[m_GrowthImageIndex], OnCropImageLoaded );
		}
	}

	public void SetState( CropState newState )
	{
		// Child images and the sound react only to real transitions, so the completion sound plays
		// once even though the plot keeps requesting Complete.
		if ( m_State != newState )
		{
			m_State = newState;

			for ( int i = 0; i < m_CropImages.Length; i++ )
			{
				m_CropImages[i].SetState( newState, m_PlotIndex );
			}

			if ( newState == CropState.Complete )
			{
				BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnFarmPlotComplete);
			}
		}
	}

	/// <summary>
	/// The same loaded sprite is applied to every crop image.
	/// </summary>
	protected void OnCropImageLoaded(bool success, UnityEngine.Object sprite)
	{
		if (success)
		{
			for ( int i = 0; i < m_CropImages.Length; i++ )
			{
				m_CropImages[i].m_CropSprite.sprite = sprite as Sprite;
			}
		}
		else
		{
			Debug.Log( "FarmVeggieView - Couldn't load plot sprite!" );
		}
	}
}
