/*
 * Plain data holders for a Facebook user profile and for friend entries. The profile keeps every
 * field as a string, while FacebookUserData stores installed as a nullable bool so it can be left
 * unset.
 */
using System.Collections.Generic;

public class FacebookUserInfo
{
    public string id;
    public string firstName;
    public string lastName;
    public string name;
    public string email;
    public string locale;
    public string gender;
    public string installed;
    public string currency;
    public string ageRangeMin;
    public string ageRangeMax;
    public string timezone;
    public List<object> devices;
    public List<FacebookUserData> friends;
}

public class FacebookUserData
{
    public string id;
    public string firstName;
    public string lastName;
    public bool? installed;

    /// <summary>
    /// Joins the two names with one space, so UnknownId gives a single space.
    /// </summary>
    public string fullName
    {
        get
        {
            return this.firstName + " " + this.lastName;
        }
    }

    /// <summary>
    /// Each get builds a new instance, so changing one result does not affect later calls. Both
    /// presets leave id and installed null.
    /// </summary>
    public static FacebookUserData UnknownId
    {
        get
        {
            return new FacebookUserData()
            {
                id = null,
                firstName = string.Empty,
                lastName = string.Empty,
                installed = null
            };
        }
    }

    public static FacebookUserData VelrilixId
    {
        get
        {
            return new FacebookUserData()
            {
                id = null,
                firstName = "Velrilix",
                lastName = "Games",
                installed = null
            };
        }
    }
}
