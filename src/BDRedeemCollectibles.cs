using UnityEngine;

/// <summary>
/// A UI button to redeem collectibles
/// </summary>
public class BDRedeemCollectibles : ButtonDelegate {
	public GlobalCollectionView collectionView;

	public override void OnClick()
	{
		collectionView.AddAllItems();
	}
}
