/*
 * A marker dot on the progress bar, with an empty and a full image. Setup scales it, stores its
 * point cost and shows it empty. UpdateTotalPoints switches to the full image once the given total
 * reaches that cost.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Events.Collections;

namespace Velrilix.Framework.Casual.Events.Collections
{
    public class CollectionProgressDot : MonoBehaviour
    {
        public Image emptyDot;
        public Image fullDot;

        public float PointsRequired {get; protected set;}

        public void Setup(int pointsRequired, float scale)
        {
            gameObject.transform.localScale = new Vector3(scale,scale,scale);
            PointsRequired = pointsRequired;

            emptyDot.gameObject.SetActive(true);
            fullDot.gameObject.SetActive(false);
        }

        public void UpdateTotalPoints(int totalPoints)
        {
            // Reaching the cost exactly counts as complete, and falling below it shows the empty
            // image again.
            SetComplete(totalPoints >= PointsRequired);
        }

        public void SetComplete(bool complete)
        {
            emptyDot.gameObject.SetActive(!complete);
            fullDot.gameObject.SetActive(complete);
        }
    }
}
