/*
 * Colours a row of star images to show how many are earned and makes newly earned ones bounce.
 * SetStars gives the first N images their default material and the rest a shared shadow material,
 * moving each unearned one first in sibling order. SetStarsAsNew collects animators for the newest
 * stars, and OnEnable starts a coroutine that sets their IsBouncing flag once they are ready.
 * SetStars should run first, since SetStarsAsNew reads the stored count.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Core;
using System.Collections;
using System.Collections.Generic;

public class FishStarController : MonoBehaviour 
{
	public Image[] FishStars;

    [Header("Star Unavailable Settings - Water")]
    public Color MissingColor;
    public Color MissingShadowColor;
    public float XOffset;
    public float YOffset;

    [Header("Star Unavailable Settings - Disabled")]
    public Color MissingColorDark;
    public Color MissingShadowColorDark;

    Material hiddenStarMaterial;

    int activeStars;

    List<Animator> enableAnims;

    public void SetStars(int _activeStars, bool _hidden = false)
    {
        activeStars = _activeStars;

        // The material is built once and reused, so the _hidden choice of colours only takes
        // effect on the first call.
        if(hiddenStarMaterial == null)
        {
            hiddenStarMaterial = new Material(Shader.Find("Custom UI/Inner Drop Shadow"));
            if (_hidden)
            {
                hiddenStarMaterial.SetColor("_ColorLight", MissingColorDark);
                hiddenStarMaterial.SetColor("_ColorDark", MissingShadowColorDark);
            }
            else
            {
                hiddenStarMaterial.SetColor("_ColorLight", MissingColor);
                hiddenStarMaterial.SetColor("_ColorDark", MissingShadowColor);
            }

            // Scales the offsets by the fraction of the texture the first star's sprite covers;
            // for example, a 64-wide sprite in a 256-wide texture turns 4 into 1. It overwrites
            // the fields, but it runs only once.
            XOffset = ((FishStars[0].sprite.rect.width / FishStars[0].sprite.texture.width) * XOffset); 
            YOffset = ((FishStars[0].sprite.rect.height / FishStars[0].sprite.texture.height) * YOffset);

            hiddenStarMaterial.SetFloat("_ShadowX", XOffset);
            hiddenStarMaterial.SetFloat("_ShadowY",YOffset);
        }

        //set up each star
        for(int i = 0; i < FishStars.Length; i++)
        {
            if(i < _activeStars)
            {
                FishStars[i].material = FishStars[i].defaultMaterial;
            }
            else
            {
                FishStars[i].material = hiddenStarMaterial;
                FishStars[i].GetRectTransform().SetAsFirstSibling();
            }
        }
    }

    public void SetStarsAsNew(int _newStars)
    {
        enableAnims = new List<Animator>();

        for(int i = 0; i < FishStars.Length; i++)
        {
            // Picks the last _newStars of the active stars: with 5 active and 2 new, only i = 3
            // and 4 pass.
            if(activeStars - i <= _newStars && i < activeStars)
            {
                enableAnims.Add(FishStars[i].GetComponent<Animator>());
            }
        }
    }

    void OnEnable()
    {
        if(enableAnims != null)
            VelrilixSubroutineController.StartCoroutine(WaitThenAssign());
    }

    IEnumerator WaitThenAssign()
    {
        yield return null;
        bool complete = false;
        // Polls each frame until a frame in which at least one animator is initialized; animators
        // not yet ready in that frame are not set.
        while(!complete)
        {
            for(int i = 0; i < enableAnims.Count; i++)
            {
                if(enableAnims[i].isInitialized)
                {
                    enableAnims[i].SetBool("IsBouncing",true);
                    complete = true;
                }

            }
            yield return null;
        }
    }
}
