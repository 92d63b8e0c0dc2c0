/*
 * Writes "User Id: " plus the current user id into this object's TextMesh once, at Start.
 */
using UnityEngine;

public class UserIdLabel : MonoBehaviour
{
    void Start()
    {
        TextMesh textMesh = GetComponent<TextMesh>();
        textMesh.text = string.Format("User Id: {0}", BingoPop.Get().userController.UserID);
    }
}
