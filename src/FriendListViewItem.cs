/*
 * Shows one friend's name and profile picture in a list row. Start fills the title from the
 * UnknownId data. Update waits until the picture object is active and an id is available, then
 * runs Setup once. Setup either styles the row with the fixed Velrilix data, or tells the picture
 * to load by id and requests the user's data from the Facebook graph. That request's callback sets
 * the title text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FriendListViewItem : ListViewItem {
	// USER-DEFINED. Optional unless the inspector details otherwise
	// ---START USER INPUT---
	public BPProfilePicture picture;
	public BPText title;

	// ---END USER INPUT---

	// INTERNAL (PRIVATE)
	private bool isSetup = false;

	public BPDynamicImage pictureDynamicImage {
		get {
			return picture.profilePicture.GetComponent<BPDynamicImage>();
		}
	}

	public override Vector2 GetSize() {
		return this.GetRectTransform().sizeDelta;
	}

	public virtual void Start() {
		this.ApplyFacebookUserDataStyle(FacebookUserData.UnknownId);
	}

	protected virtual void Update() {
		// isSetup is set before Setup runs, so a row starts its lookup at most once even if Update
		// keeps firing while Setup's request is still pending.
		if (!this.isSetup && this.pictureDynamicImage.gameObject.activeSelf && !string.IsNullOrEmpty(this.FacebookId)) {
			this.isSetup = true;
			this.Setup();
		}
	}

	protected void Setup() {
		// Unity's overloaded bool test is false for a destroyed component, so a row destroyed in
		// the meantime does nothing.
		if (!this) {
			return;
		}
		// The id "velrilix" gets fixed styling instead of a Graph lookup.
		if (!(this.FacebookId != "velrilix")) {
			this.ApplyFacebookUserDataStyle(FacebookUserData.VelrilixId);
		}
		else {
			this.RetrieveFacebookUserData();
		}
	}

	public virtual void RetrieveFacebookUserData() {
		this.picture.SetFacebookId(this.FacebookId, true);
		BingoPop.Get().facebookGraph.GetUserData(this.FacebookId, new Action<FacebookUserData>(this.ApplyFacebookUserDataStyle));
	}

	public virtual void ApplyFacebookUserDataStyle(FacebookUserData data) {
		if (this.title == null) {
			return;
		}
		this.title.SetText(data.fullName, false, false);
	}

	/// <summary>
	/// Yields null when data is not a string, which keeps Update from ever calling Setup.
	/// </summary>
	protected virtual string FacebookId {
		get {
			return this.data as string;
		}
	}
}
