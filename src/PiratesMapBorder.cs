using UnityEngine;

/// <summary>
/// Requires a LineRenderer on the same object.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class PiratesMapBorder : MonoBehaviour {

    void Awake() {

        

    }

    // Update is called once per frame
    void Update () {

    }
}
