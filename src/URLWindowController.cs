/*
 * Window that displays the given URL through its sprite renderer, with the back button acting as
 * close.
 */
using UnityEngine;

public class URLWindowController : WindowController
{
    public static string prefab = "Prefabs/LobbyView/URLWindowView";

    public UrlSpriteRenderer m_urlRenderer;

    public void Setup(string url)
    {
        base.Setup();

        m_urlRenderer.Url = url;

        SetBackButtonAsCloseButton();
    }
}
