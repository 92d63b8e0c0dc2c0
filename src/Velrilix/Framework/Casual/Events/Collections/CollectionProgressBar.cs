/*
 * Draws the event's overall progress bar, with one dot per mountain. Setup clones the dot template
 * once per mountain, places each dot at the bar position of that mountain's final tier cost, and
 * sets the fill immediately. OnPointsChanged then sets a new target fill and marks the dots that
 * have been reached, and Update eases the fill toward the target each frame. Dot positions and
 * fill both go through ConvertPointsToPercentage, which can give every mountain an equal share of
 * the bar regardless of its point cost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Events.Collections;

namespace Velrilix.Framework.Casual.Events.Collections
{
    public class CollectionProgressBar : MonoBehaviour
    {
        public Image barFill;
        public GameObject DotContainer;
        public CollectionProgressDot DotTemplate;
        protected int totalPoints = 0;
        protected int totalDotCount = 0;
        protected float targetPercentage;
        protected CollectionEvent m_collectionEvent = null;
        protected bool linearDotDistribution = true;
        protected List<CollectionProgressDot> spawnedDots = new List<CollectionProgressDot>();

        public virtual void Setup(CollectionEvent evt, int currentPoints, bool useLinearDistribution)
        {
            linearDotDistribution = useLinearDistribution;

            m_collectionEvent = evt;
            totalPoints = m_collectionEvent.TotalPointsRequired();
            totalDotCount = m_collectionEvent.GetNumberOfMountains();
            
            if (DotTemplate != null)
            {
                DotTemplate.gameObject.SetActive(false);
                spawnedDots.Clear();
                for (int i = 0; i < totalDotCount; i++)
                {
                    // A dot marks the cost of the mountain's final tier, the number of points at
                    // which that mountain is finished.
                    var pointsRequired = m_collectionEvent.GetTierCost(m_collectionEvent.GetFinalTierInMountain(i));
                    
                    var dot = GameObject.Instantiate(DotTemplate);
                    dot.transform.SetParent(DotContainer.transform, false);
                    
                    float width = DotContainer.GetRectTransform().rect.width;
                    // The position uses one point less than the cost, and x is that fraction of
                    // the container's width, measured from the container's local origin.
                    float percentage = ConvertPointsToPercentage(pointsRequired - 1);
                    
                    dot.transform.localPosition = new Vector2(percentage * width, 0);
                    dot.gameObject.SetActive(true);

                    float scale = 1.0f;

                    // The last mountain's dot is drawn at double size.
                    if(i == totalDotCount - 1)
                    {
                        scale = 2.0f;
                    }
                    dot.Setup(pointsRequired, scale);

                    spawnedDots.Add(dot);
                }
            }
            targetPercentage = ConvertPointsToPercentage(currentPoints);
            barFill.fillAmount = targetPercentage;
        }

        /// <summary>
        /// In linear mode every mountain gets 1/mountainCount of the bar, filled by progress within
        /// it. With 4 mountains, a value of 350 in mountain 1, whose range is 200 to 500, gives 1/4
        /// + (150/300)/4 = 0.375. Otherwise the result is points over the event total, clamped to
        /// 0..1.
        /// </summary>
        public virtual float ConvertPointsToPercentage(int pointValue)
        {
            var currentMountain = m_collectionEvent.GetCurrentMountain(pointValue);
            if (linearDotDistribution)
            {
                var mountainCount = m_collectionEvent.GetNumberOfMountains();
                var linearPercentage = currentMountain / (float)mountainCount;
                var lowerBound = 0;
                if(currentMountain > 0)
                {
                    lowerBound = m_collectionEvent.GetTierCost(m_collectionEvent.GetFinalTierInMountain(currentMountain - 1));
                }
                var currentMountainPoints = pointValue - lowerBound;
                var upperBoundTier = m_collectionEvent.GetFinalTierInMountain(currentMountain);
                var upperBound = m_collectionEvent.GetTierCost(upperBoundTier) - lowerBound;

                // Clamping keeps a value that is past the mountain's cost inside that mountain's
                // own segment.
                var calculatedPercentage = Mathf.Clamp(currentMountainPoints / (float)upperBound,0.0f,1.0f);
                return linearPercentage + calculatedPercentage / mountainCount;
            }
            return Mathf.Clamp(pointValue / (float)totalPoints, 0.0f, 1.0f);
        }

        public virtual void OnPointsChanged(int startingPoints, int endingPoints)
        {
            // Only the ending points matter: every dot whose cost has been reached shows as full.
            targetPercentage = ConvertPointsToPercentage(endingPoints);
            foreach(var dot in spawnedDots)
            {
                dot.UpdateTotalPoints(endingPoints);
            }
        }

        public virtual void Update()
        {
            // Lerping by deltaTime closes a frame's fraction of the remaining gap, so the fill
            // slows as it nears the target and stops changing once AlmostEqual holds.
            if(!VelrilixMath.AlmostEqual(barFill.fillAmount, targetPercentage))
            {
                barFill.fillAmount = Mathf.Clamp(Mathf.Lerp(barFill.fillAmount, targetPercentage, Time.deltaTime),0.0f,1.0f);
            }
        }
    }
}
