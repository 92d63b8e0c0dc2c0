using UnityEngine;

namespace Velrilix.Framework.Casual{
    public static class GameObjectExtensions {
        public static RectTransform GetRectTransform(this GameObject inObject){
            RectTransform retVal = inObject.transform as RectTransform;
            #if DEBUG
            if(retVal == null){
                Debug.LogWarning("Attempting to get a RectTransform from a transform that isn't one. Make sure you're using a Canvas GameObject");
            }
            #endif
            return retVal;
        }
    }
}
