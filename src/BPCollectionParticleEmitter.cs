using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BPCollectionParticleEmitter : CollectionParticleEmitter
{
    #region Public members
    public BPParticleWell m_particleWellPrefab;
    public GameObject m_targetWell;
    #endregion

    #region Private members
    private List<BPParticleWell> m_particleWells = new List<BPParticleWell>();

    private int m_pointsToParticle = 250; //This value represents how many points need to be added to the level bar to emit a particle
    #endregion

    #region Public methods
    /// <summary>
    /// Wells are added only once their sprite loads, so EmitParticles can find fewer wells, or
    /// none, right after setup.
    /// </summary>
    public override void Setup(RDCollectionItem collectionItem)
    {
        base.Setup(collectionItem);
        foreach (var pointImage in collectionItem.pointImages)
        {
            var well = Instantiate(m_particleWellPrefab);
            well.transform.SetParent(m_particleWellPrefab.transform.parent, false);
         
            BingoPop.Get().Resources.LoadSprite(pointImage.imagePath, delegate (bool success, Sprite sprite) {
                if (success) {
                    well.particleSprite = sprite;
                    well.well = m_targetWell;
                    m_particleWells.Add(well);
                }
            });
        }
        // The prefab serves as a template and is hidden after the clones are made.
        m_particleWellPrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// The count is spread across wells. For example, 1000 points with 2 wells gives 1 + 1000/500 =
    /// 3 each, capped at 25.
    /// </summary>
    public override void EmitParticles(int points)
    {
        if (points <= 0 || m_particleWells.Count == 0)
        {
            return;
        }

        //Calculate the number of particles to emit
		int particlesToSpawn = 1 + (points / (m_particleWells.Count * m_pointsToParticle));

        foreach (BPParticleWell well in m_particleWells)
		{
            //Set the number of particles to spawn to the set value
            well.maxParticles = Mathf.Min(particlesToSpawn, 25);
            well.enabled = true;
            well.StartEmitting();
		}
    }
    #endregion
}
