/*
 * Mutable holder for Google Play sign-in and age-check flags, all starting false or zero.
 */
using UnityEngine;

public class GooglePlayDataStore
{
    public bool sawAutoSignin = false;
    public bool isLoggedIn = false;
    public bool triedSetAgeOnce = false;
    public bool triedSetAgeTwice = false;
    public double timeSeen = 0;
    public bool confirmedOver18 = false;
}
