/*
 * Reveals a map image piece by piece through an alpha-cutoff mask. SetPieceCount loads the mask
 * texture and the outline sprite that match a piece count. SetMask turns a count into a cutoff on
 * the reveal material and, when present, on the illuminate material. SetPieceCount must run before
 * SetMask, which depends on TotalPieces.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Velrilix.Core;

public class PiratesMapRevealer : MonoBehaviour {

    public int MaskValue;
    public Image MapReveal;
    public Image MapIlluminate;
    public BPDynamicImage MapOutlines;

    private Material puzzleRendererMaterial;
    private Material MapIlluminateMaterial;
    private Texture2D texture;
    private int TotalPieces;
    private const float ANIMDURATION = 1.0f;

    void Awake() {

        puzzleRendererMaterial = MapReveal.material;
        if (MapIlluminate != null) {
            MapIlluminateMaterial = MapIlluminate.material;
        }

    }

    [ContextMenu("DEMOS")]
    void DemoTest() {
        SetMask(3, true);
    }

    public void SetPieceCount(int _pieceCount)
    {
        TotalPieces = _pieceCount;
        Texture2D texture = Resources.Load<Texture2D>("Sprites/Postcards/MapMask"+ _pieceCount);
        puzzleRendererMaterial.SetTexture("_CutoutMask", texture);
        MapReveal.material = puzzleRendererMaterial;
        if (MapIlluminate != null) {
            MapIlluminateMaterial.SetTexture("_CutoutMask", texture);
            MapIlluminate.material = MapIlluminateMaterial;
        }
        MapOutlines.image.sprite = Resources.Load<Sprite>("Sprites/Postcards/MapOutline" + _pieceCount);
    }

    public void SetMask(int _t, bool animated = false)
    {
        if( !animated )
        {
            _t = TotalPieces - _t;
            // Each count step moves the cutoff by 1/255, one 8-bit level, and the extra 1/510
            // moves it half a level lower, between two levels. Example: 9 pieces and _t = 3 give 6
            // steps and a cutoff of about 0.9745.
            var val = 1 - (float)(_t  * ( 1.0 / 255.0)) - (1.0f/510.0f) ;
            puzzleRendererMaterial.SetFloat("_Cutoff", val);
            MapReveal.SetMaterialDirty();
            if (MapIlluminate != null) {
                MapIlluminateMaterial.SetFloat("_Cutoff", val);
                MapIlluminate.SetMaterialDirty();
            }
        }
        else
        {
            _t = TotalPieces - _t;
            float val = 1 - (float)(_t * (1.0 / 255.0)) - (1.0f / 510.0f);  
            puzzleRendererMaterial.SetFloat("_Cutoff", val);
            MapReveal.SetMaterialDirty();
            if (MapIlluminate != null) {
                // The reveal changes at once; the illuminate layer fades out first and takes the
                // new cutoff only when the fade ends.
                VelrilixSubroutineController.StartCoroutine(HideIlluminate(val));
            }
        }
    }

    public void HideOutlines(){
        MapOutlines.image.color = Color.clear;
    }

    IEnumerator HideIlluminate(float _amount)
    {
        float time = 0f;
        Color fade = Color.white;
        while (time < ANIMDURATION)
        {
            time += Time.deltaTime;
            // Alpha drops linearly from 1 over ANIMDURATION seconds and is not restored here, so
            // the layer stays faded.
            fade.a = 1 - time / ANIMDURATION;
            MapIlluminate.color = fade;
            yield return null;
        }
        MapIlluminateMaterial.SetFloat("_Cutoff", _amount);
        if (MapIlluminate != null)
        {
            MapIlluminate.SetMaterialDirty();
        }
    }
}
