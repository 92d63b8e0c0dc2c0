/*
 * Animates pieces from a puzzle piece to a target through a handle, with the base animator's
 * Bezier paths, each piece shifted by a small random offset. A swoosh plays at launch and a
 * landing sound plays at the end of each flight. StartAnimations spreads the launches over 0.55
 * seconds and schedules the completion callback one flight duration after the call. PrepareObject
 * supplies a scaled, visible copy of the piece under the same parent. Sound path lists are looked
 * up once and kept in static fields shared by all instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapPieceAnimator : PathAnimator
{
    
    public const float PuzzlePieceFlyDuration = 1.15f;

    public GameObject puzzlePiece;
    public GameObject handle;
    public GameObject target;
    public StarburstHelper starburst;
    public Vector2 randomRange;

    static List<string> swooshSoundPaths;
    static List<string> mapPieceLandSoundPaths;

    bool HidePuzzlePieceAfterJiggle;

    void Start()
    {
        durationOfEachAnimation = PuzzlePieceFlyDuration;

        if (swooshSoundPaths == null) {
            swooshSoundPaths = BingoPop.Get().Resources.GetAssetPathsMatching("Audio/Menu/mapButton");
        }

        if (mapPieceLandSoundPaths == null) {
            mapPieceLandSoundPaths = BingoPop.Get().Resources.GetAssetPathsMatching("Audio/Menu/mapLand");
        }

    }

    void OnDestroy()
    {
    }
    
    public override void StartAnimations(Action _complete)
    {
        // Keeps every launch inside 0.55 seconds: 5 pieces start at 0, 0.11, 0.22, 0.33 and 0.44
        // seconds.
        durationBetweenStartOfAnimations = 0.55f / numberOfAnimations;

        for (int i = 0; i < numberOfAnimations; i++)
        {
            // Declared inside the loop, so each scheduled closure keeps its own offset; the handle
            // gets half of it, the target all of it.
            var offset = new Vector3(UnityEngine.Random.Range(-randomRange.x, randomRange.x), UnityEngine.Random.Range(-randomRange.y, randomRange.y), -0.3f);

            BPTimerController.ScheduleTimer(durationBetweenStartOfAnimations * i, () =>
            {
                var Points = new List<Vector3>() { puzzlePiece.transform.position + new Vector3(0f, 0f, -0.3f), handle.transform.localPosition + offset / 2f, target.transform.localPosition + offset };
                BingoPop.Get().audioManager.PlayRandomSound(swooshSoundPaths, SoundCategory.SFX);
                StartAnimationBezier(Points, () =>
                {
                    BingoPop.Get().audioManager.PlayRandomSound(mapPieceLandSoundPaths, SoundCategory.SFX);
                });
            }, 0f, "_timer");
        }

        // Completion is timed from this call, not from the last launch; with zero animations
        // nothing is scheduled and _complete is not called.
        if (numberOfAnimations >= 1)
        {
            BPTimerController.ScheduleTimer(durationOfEachAnimation, _complete, 0f, "_timer");
        }
    }

    private void PlaySturburstAnimation()
    {
        starburst.play();
        starburst.gameObject.transform.SetParent(transform, false);
        starburst.gameObject.transform.position = target.transform.position;
    }

    protected override GameObject PrepareObject()
    {
        var go = UnityEngine.Object.Instantiate (puzzlePiece);
        go.GetComponent<UnityEngine.UI.Image>().enabled = true;
        go.transform.SetParent (puzzlePiece.transform.parent, false);
        go.transform.localScale = new Vector3(0.72f, 0.72f, 0.72f);
        go.transform.localPosition = puzzlePiece.transform.localPosition;            
        return go;
    }

    private void AnimsComplete() {
        Debug.Log("HELLO");
    }

    private void JiggleComplete()
    {
        if (HidePuzzlePieceAfterJiggle)
        {
            HidePuzzlePieceAfterJiggle = false;
            puzzlePiece.SetActive(false);
        }
    }
}
