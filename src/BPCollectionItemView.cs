/*
 * After the base item setup, hides the particle well object when one is assigned, so item views
 * start with it hidden.
 */
using UnityEngine;
using Velrilix.Framework.Casual.Events.Collections;
using Velrilix.Framework.Casual;

public class BPCollectionItemView : CollectionItemView
{
    public BPParticleWell particleWell;

    public override void Setup(RDCollectionItem.PointImage pointImage, CollectionItemListView parentView)
    {
        base.Setup(pointImage, parentView);

        if (particleWell != null)
        {
            particleWell.gameObject.SetActive(false);
        }
    }
}
