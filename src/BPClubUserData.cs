/*
 * Holds a player's club profile and flattens it into one comma-separated string, in Fields enum
 * order rather than declaration order, so DecodeUserData can read it back by the same indices.
 */
using Velrilix.Library.Clubs;

public class BPClubUserData : ClubUserData {
	public enum Fields {
		FacebookID,
		DauberName,
		Level,
		UserID,
		UserName,
		Count,
	}

	public const string NULL_PLACEHOLDER = "null";
	public const char SEPARATOR = ',';

	public string facebookID = string.Empty;
	public string id = string.Empty;
	public string dauberName = string.Empty;
	public string level = string.Empty;
	public string name = string.Empty;

	public override string EncodeUserData()
	{
		string[] members = new string[(int)Fields.Count];
		members[(int)Fields.FacebookID] = facebookID;
		members[(int)Fields.UserID] = id;
		members[(int)Fields.Level] = level;
		members[(int)Fields.DauberName] = dauberName;
		members[(int)Fields.UserName] = name;

		string userData = string.Empty;
		for (int i = 0; i < (int)Fields.Count; ++i) {
			// Blank or single-space values become null so all five slots stay in place: no
			// Facebook id or name, dauber dauberClassic, level 7 and id u1 give
			// null,dauberClassic,7,u1,null.
			if (string.IsNullOrEmpty(members[i]) || members[i] == " ") {
				userData += NULL_PLACEHOLDER;
			} else {
				userData += members[i];
			}
			if (i != ((int)Fields.Count - 1)) {
				userData += SEPARATOR;
			}
		}
		return userData;
	}
}
