/*
 * Keeps its GameObject alive across scene loads, so coroutines started on it are not stopped by a
 * scene change.
 */
using UnityEngine;

public class CoroutineHelper : MonoBehaviour 
{
    void Awake ()
    {
        DontDestroyOnLoad(gameObject);
    }
}
