/*
 * Builds club user data from the current UserController state, and rebuilds it from the text
 * written by BPClubUserData.EncodeUserData, filling defaults for a missing dauber or name.
 */
using Velrilix.Library.Clubs;

public class BPClubUserDataFactory : ClubUserDataFactory {

	private UserController m_userController;

	public BPClubUserDataFactory(UserController userController)
	{
		m_userController = userController;
	}

	public override ClubUserData GetUserData() {
		return new BPClubUserData {
			facebookID = m_userController.facebookId,
			id = m_userController.UserID,
			name = m_userController.facebookUserData.fullName,
			level = m_userController.Level.ToString(),
			dauberName = m_userController.GetActiveDauberName(),
		};
	}

	public override ClubUserData DecodeUserData(string userDataText) {
		// Empty or null text returns a user with every field empty and skips the dauber and name
		// defaults below.
		if (string.IsNullOrEmpty(userDataText)) {
			return new BPClubUserData();
		}

		string[] members = userDataText.Split(BPClubUserData.SEPARATOR);
		for (int i = 0; i < members.Length; ++i) {
			// The null placeholder turns back into an empty string so the default checks below
			// catch it.
			if (members[i] == BPClubUserData.NULL_PLACEHOLDER) {
				members[i] = string.Empty;
			}
		}

		BPClubUserData user = new BPClubUserData();
		// Fields are read in index order, so a short string keeps those before the gap: with three
		// members, Facebook id, dauber and level are set, the user id read throws, and id and name
		// stay empty.
		try {
			user.facebookID = members[(int)BPClubUserData.Fields.FacebookID];
			user.dauberName = members[(int)BPClubUserData.Fields.DauberName];
			user.level = members[(int)BPClubUserData.Fields.Level];
			user.id = members[(int)BPClubUserData.Fields.UserID];
			user.name = members[(int)BPClubUserData.Fields.UserName];
		} catch (System.IndexOutOfRangeException) {
			UnityEngine.Debug.LogError("Malformed userData string!");
		}

		if (string.IsNullOrEmpty(user.dauberName)) {
			user.dauberName = "dauberClassic";
		}

		if (string.IsNullOrEmpty(user.name)) {
			// A missing name becomes the localized text for loc_0678, with Guest passed alongside
			// the key.
			user.name = BingoPop.Get().m_localization.TranslateString("loc_0678", "Guest");
		}

		return user;
	}
}
