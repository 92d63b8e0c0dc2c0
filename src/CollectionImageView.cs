/*
 * Displays one collection item and emits particles of its icon toward a target through a
 * BPParticleWell.
 */
using UnityEngine;
using Bingo.ReferenceData;
using UnityEngine.UI;
using Velrilix.Framework.Casual;

public class CollectionImageView : MonoBehaviour
{
	public Image backgroundImage;
	public Image icon;
	public BPText numOwnedText;
	public BPText pointsPrizeText;
	
	public Reward setData;
	
	public BPParticleWell particleWell;

	public void SetParticleTarget(GameObject target)
	{
		// if the object's current parent is the same as the desired parent, ignore the reset.
		if (particleWell.gameObject.transform.parent == target.transform)
		{
			return;
		}

		particleWell.gameObject.transform.SetParent(target.transform);
		particleWell.gameObject.transform.position = this.transform.position;
	}
	
	public void EmitParticles(GameObject target, int count)
	{
		// The particle sprite is copied from the icon when emission starts, and count sets the
		// maximum number of particles.
		particleWell.particleSprite = icon.sprite;
		particleWell.well = target;
		particleWell.maxParticles = count;
		particleWell.enabled = true;
		particleWell.StartEmitting(true);
	}
}
