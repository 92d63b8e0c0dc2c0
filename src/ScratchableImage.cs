/*
 * Implements a scratch-off foil by copying the foil image's texture into a private Texture2D.
 * While the mouse button is held and the pointer moves, it stamps a brush into that copy to lower
 * pixel alpha. A pixel counts as revealed once, when its alpha falls from above 0.5 to 0.5 or
 * below. PercentRevealed divides that count by the texture's pixel count. bIsLocked blocks all
 * stamping, and Reset rebuilds the copy and zeroes the count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScratchableImage : MonoBehaviour {

    public Image foilImage;
    public Texture2D ScratchBrushTexture;
    /// <summary>
    /// The stamp loop reads BrushSize*BrushSize pixels from ScratchBrush in row order, so the brush
    /// texture is expected to be BrushSize wide with at least that many pixels. The default of 100
    /// reads 10,000.
    /// </summary>
    public int BrushSize = 100;
		public bool bIsLocked = true;
    Texture2D texture;
    Color[] ScratchBrush;
    Vector3 offset = Vector3.one;

    int pixelCount;
    int revealedPixels;

    Vector3 lastPos = Vector3.zero;

    // Use this for initialization
    void Start () {
        // Start scales offset to (0.1, 0.1, 0.1) before Reset, and Reveal uses it to shift its
        // stamp point slightly from the transform position.
        offset *= 0.1f;
        ScratchBrush = ScratchBrushTexture.GetPixels();
        Reset();
    }

    void OnDestroy()
    {
        if (null != texture)
        {
            Destroy(texture);
            texture = null;
        }
        Destroy(foilImage.gameObject);
    }

    public void Reset()
    {
        // Any previous copy is destroyed first, so repeated Resets do not keep old textures alive.
        if (null != texture)
        {
            Destroy(texture);
        }
        texture = new Texture2D(foilImage.mainTexture.width, foilImage.mainTexture.height);
        Color[] pixels = (foilImage.mainTexture as Texture2D).GetPixels();
        pixelCount = pixels.Length;
        revealedPixels = 0;
        // Scratching edits only this copy, so the foil image's own texture stays as it was.
        texture.SetPixels(pixels);
        texture.Apply();
        foilImage.canvasRenderer.SetTexture(texture);
        foilImage.enabled = true;
    }

    [ContextMenu("ScratchComplete")]
    public void Reveal()
    {
        // Reveal goes through OnTouchMoved like a touch, so the lock, bounds and raycast checks
        // still apply to it.
        OnTouchMoved(RectTransformUtility.WorldToScreenPoint(null, transform.position + offset));
    }

    bool bIsTouching = false;
    public bool IsBeingScratched()
    {
        return bIsTouching;
    }

    public void OnTouchMoved(Vector3 mousePos)
    {
	    if (bIsLocked)
	    {
		    return;
	    }
        if (null == texture)
        {
            return;
        }
        RectTransform rt = gameObject.GetRectTransform();
        Rect r = rt.rect;

        Vector2 touchPos = new Vector2();
        if (false == RectTransformUtility.ScreenPointToLocalPointInRectangle(gameObject.GetRectTransform(), mousePos, null, out touchPos))
        {
            return;
        }

        if (false == IsOnCard(touchPos))
        {
            return;
        }

        // raycast for any buttons that maybe immediately in front of this
        UnityEngine.EventSystems.PointerEventData ped = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        ped.position = Input.mousePosition;
        List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(ped, results);
        // If the topmost raycast hit has no ScratchableImage, for example a button in front, the
        // touch is ignored. An empty result is allowed through.
        if (0 < results.Count)
        {
            ScratchableImage test = results[0].gameObject.GetComponent<ScratchableImage>();
            if (null == test)
            {
                return;
            }
        }

        // Converts rect-local units to texels. For example, a 200-unit-wide rect over a 100-texel
        // texture halves x. Texels that land outside the texture are skipped in the loop.
        touchPos.x *= texture.width / r.width;
        touchPos.y *= texture.height / r.height;

        int i = 0;

        int maxx = texture.width;
        int maxy = texture.height;

        for (int y = 0; y < BrushSize; y++)
        {
            for (int x = 0; x < BrushSize; x++)
            {
                float a = ScratchBrush[i++].r;

                int _x = (int)(touchPos.x + x);
                int _y = (int)(touchPos.y + y);

                if (_x < 0 || _y < 0 || _x >= maxx || _y >= maxy)
                {
                    continue;
                }

                Color col = texture.GetPixel(_x, _y);

                bool bIsVisible = col.a > 0.5f;
                // A brush value a removes 1 - a of alpha, so brush red 1 leaves the pixel
                // unchanged and 0 removes it fully. For example, alpha 1.0 with a = 0.3 drops to
                // 0.3 and is counted once as revealed.
                col.a -= 1 - a;
                if (col.a <= 0.5f && bIsVisible)
                {
                    revealedPixels++;
                }

                if (col.a < 0.0f) col.a = 0.0f;

                texture.SetPixel( _x, _y, col);
            }
        }

        texture.Apply();
        foilImage.canvasRenderer.SetTexture(texture);
    }

    bool IsOnCard(Vector2 point)
    {
        RectTransform rt = gameObject.GetRectTransform();
        Rect r = rt.rect;

        float halfWidth = r.width * 0.5f;
        float halfHeight = r.height * 0.5f;
        // The accepted area reaches twice the half-size in each direction from the local origin,
        // which is double the rect's width and height.
        float touchExtent = 2;

        if (point.x < (-halfWidth * touchExtent))
        {
            return false;
        }
        if (point.y < (-halfHeight * touchExtent))
        {
            return false;
        }
        if (point.x > (halfWidth * touchExtent))
        {
            return false;
        }
        if (point.y > (halfHeight * touchExtent))
        {
            return false;
        }

        return true;
    }

    // Update is called once per frame
    void Update () {

        bIsTouching = false;
        // Stamping only happens on frames where the pointer moved, so holding still neither stamps
        // nor reports IsBeingScratched.
        if (Input.GetMouseButton(0) && lastPos != Input.mousePosition)
        {
            bIsTouching = true;
            OnTouchMoved(Input.mousePosition);
            lastPos = Input.mousePosition;
        }
    }

    public float PercentRevealed()
    {
        // A texture with no pixels reads as fully revealed.
        if (pixelCount == 0)
        {
            return 1;
        }
        return (float)revealedPixels / (float)pixelCount;
    }
}
