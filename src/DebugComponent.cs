/*
 * Keeps its GameObject across scene loads in debug builds, or in any build when debugBuildsOnly is
 * false, and destroys it otherwise. When disabled is set, the object is also deactivated.
 */
using UnityEngine;

public class DebugComponent : MonoBehaviour 
{
    public bool disabled = false;
    public bool debugBuildsOnly = true;
	
    void Awake()
    {
        if(Debug.isDebugBuild || !debugBuildsOnly)
        {
            DontDestroyOnLoad( gameObject );
        }
        else
        {
            Destroy( gameObject );
        }

        if(disabled)
        {
            gameObject.SetActive(false);
        }
    }
}
