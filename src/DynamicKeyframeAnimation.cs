/*
 * Plays a frame-by-frame animation on the BPDynamicImage by swapping sprites loaded from numbered
 * paths. It loops every animationDuration seconds and calls onFinish at each loop.
 */
using UnityEngine;
using Velrilix.Library;

[RequireComponent(typeof(BPDynamicImage))]
public class DynamicKeyframeAnimation : MonoBehaviour
{
    public string baseSpritePath;
    public int numberOfDigits = 4;
    public float animationDuration = 1;
    public int totalAnimationFrames = 1;
    public System.Action onFinish;

    string currentFramePath
    {
        get { return baseSpritePath + frame.ToString("D4"); }
    }

    BPDynamicImage sprite;
    int frame = 1;
    float startTime;
    string previousFramePath;

    public void Start()
    {
        sprite = GetComponent<BPDynamicImage>();
        sprite.SetBaseSprite(currentFramePath);

        startTime = Time.timeSinceLevelLoad;
    }

    void Update()
    {
        // k is the elapsed fraction of the loop. With 10 frames and 0.35 of the duration gone,
        // frame is 4 and the path ends in "0004". Frame is clamped to the last one, and the sprite
        // is reloaded only when the path changes.
        float k = (Time.timeSinceLevelLoad - startTime) / animationDuration;
        if(k > 1)
        {
            startTime = Time.timeSinceLevelLoad;
            frame = 1;

            if(onFinish != null)
            {
                onFinish();
            }
        }

        frame = (int)(k * totalAnimationFrames) + 1;

        if(frame > totalAnimationFrames)
        {
            frame = totalAnimationFrames;
        }

        if(previousFramePath != currentFramePath)
        {
            sprite.SetBaseSprite(currentFramePath);
        }

        previousFramePath = currentFramePath;
    }
}
