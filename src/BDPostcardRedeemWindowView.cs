using UnityEngine;

/// <summary>
/// A UI button to redeem postcard
/// </summary>
public class BDPostcardRedeemWindowView : ButtonDelegate {
    public PostcardRedeemWindowView view;

	public override void OnClick() {
		view.RedeemPostcard();
	}
}
