/*
 * Base emitter that stores the collection item at setup. EmitParticles is an empty virtual hook
 * that subclasses override to react to a gain in points.
 */
using UnityEngine;
using Velrilix.Framework.Casual.Events.Collections;

namespace Velrilix.Framework.Casual.Events.Collections
{
    public class CollectionParticleEmitter : MonoBehaviour
    {
        protected RDCollectionItem m_collectionItem;

        public virtual void Setup(RDCollectionItem collectionItem)
        {
            m_collectionItem = collectionItem;
        }

        public virtual void EmitParticles(int points)
        {
        }
    }
}
