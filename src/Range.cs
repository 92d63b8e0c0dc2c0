/*
 * A serializable pair of float bounds; the constructor does not check that min is at most max.
 */
using System;


[System.Serializable]
public class Range
{
    public float min, max;

    public Range(float imin, float imax)
    {
        min = imin;
        max = imax;
    }
}
