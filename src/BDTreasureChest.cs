/*
 * On click, hands this button's object to the chest, if one is set.
 */
using UnityEngine;

public class BDTreasureChest : ButtonDelegate {
	
	public TreasureChestController chest;
	public GameObject target;
	
	public override void OnClick() {
		if(chest != null) {
			chest.EatReward(this.gameObject);
		}
	}

}
