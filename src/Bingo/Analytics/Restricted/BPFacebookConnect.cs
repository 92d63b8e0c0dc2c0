/*
 * Facebook connect event passing the account's name fields, gender, id, locale, minimum age range,
 * email and timezone unchanged to its base.
 */
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPFacebookConnect : FacebookConnect
	{
		public BPFacebookConnect (string FBFirstName, string FBLastName, string FBName, string FBGender, string FBId, string FBLocale, string FBAgeRangeMin, string FBEmail, string FBTimezone) : base (FBFirstName, FBLastName, FBName, FBGender, FBId, FBLocale, FBAgeRangeMin, FBEmail, FBTimezone)
		{
		}
	}
}
