/*
 * Plays the dauber's level-up effect. It picks one of three transform sounds at random and loads
 * it, then in the load callback plays it, swaps the sprite to the given level and fires the
 * animator's bingo trigger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;
using Velrilix.Library.Audio;

public class HighStakesDaub : MonoBehaviour
{
	public static List<string> daubTransformSounds = new List<string>{
		"Audio/Game/Daubers/highStakesDaubTransform1", 
		"Audio/Game/Daubers/highStakesDaubTransform2", 
		"Audio/Game/Daubers/highStakesDaubTransform3", 
	};
	
	public Animator animator;
	public SpriteSwapView spriteSwapView;

	public void SetBingoLevel(int level)
	{
		// Random.Range with ints excludes the upper bound, so indices 0 to 2 are chosen; the
		// visual changes wait for the clip load.
		BingoPop.Get().Resources.LoadAudioClip(daubTransformSounds[UnityEngine.Random.Range(0, daubTransformSounds.Count)], delegate(bool success, AudioClip randomSound) {
			BingoPop.Get().audioManager.PlaySound(randomSound, SoundCategory.SFX, null);
			
			spriteSwapView.SwapImage(level);
			animator.SetTrigger("bingo");
		});
	}
}
