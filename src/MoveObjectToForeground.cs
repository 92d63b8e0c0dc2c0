/*
 * Registers ForegroundObject with StateObject's window controller on start, skipping it when that
 * window has no controller reference.
 */
using UnityEngine;

public class MoveObjectToForeground : MonoBehaviour 
{
    public GameObject ForegroundObject;
    public WindowState StateObject;

    void Start()
    {
        if( StateObject.windowStateController.WindowControllerRef != null )
        {
            StateObject.windowStateController.WindowControllerRef.AddToForeground( ForegroundObject );
        }
    }
}
