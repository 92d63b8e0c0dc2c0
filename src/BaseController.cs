using Velrilix.Core;
using UnityEngine;

/// <summary>
/// This is a plain C# class, not a MonoBehaviour, so Unity never calls these methods. The owner
/// must call Initialize, LoadContent, Update and Cleanup itself. The empty virtuals let subclasses
/// override only what they need.
/// </summary>
public class BaseController
{

    public BaseController()
    {

    }

    /// <summary>
    /// This function is for intializing a controller from a non-monobehavior.
    /// Since awake is not called when GameObject's are created this is an alternative that should be called from somwhere after the controller is instantiated.
    /// </summary>
    public virtual void Initialize() { }

    /// <summary>
    /// Controllers can be added to the main controller in a list, then registered with managers.  
    /// Some managers require a delay to set them up, for example the user controller requires a second to pull the authtoken from the device.
    /// With the loadcontent method of refistering the controllers, we can use coroutines to set them up after that delay.
    /// </summary>
    public virtual void LoadContent() { }

    public virtual void Update() { }

    /// <summary>
    /// For Controllers that add there own GameObjects to the hiearchy, we should cleanup there associated game objects up when disabling the controller.
    /// </summary>
    public virtual void Cleanup() { }
}
