/*
 * Fixed call-runway animation values: a 96-unit move over 0.3 seconds, and a ball shrink factor of
 * 1.
 */
using UnityEngine;

public class CallRunwayStyle
{
    public float MoveSize()
    {
        return 96f;
    }

    public float MoveDuration()
    {
        return 0.3f;
    }

    public float BallShrink()
    {
        return 1f;
    }
}
