/*
 * Drives three mute toggle buttons, one per sound category. The category is cast from the button's
 * index, so button order must match the SoundCategory values 0 to 2. Initialize gives each button
 * its own copy of its icon material, so changing desaturation on one icon leaves the others alone.
 * After each toggle, the buttons are recoloured: unmuted categories turn green with no
 * desaturation, and muted ones turn red and fully desaturated.
 */
using UnityEngine;

public class SoundOptions : MonoBehaviour {
  public BPUIButton[] CategoryButtons;

  public void Initialize() {
    for (int i = 0; i < 3; ++i) {
      CategoryButtons[i].icon.material = GameObject.Instantiate(CategoryButtons[i].icon.material) as Material;
    }

    UpdateButtonStates();
  }

  /// <summary>
  /// This overload takes an int so a UI event can pass the category value.
  /// </summary>
  public void ToggleMute(int enumValue) {
    SoundCategory sndCat = (SoundCategory)enumValue;

    ToggleMute(sndCat);
    UpdateButtonStates();
  }

  public void ToggleMute(SoundCategory soundCat) {
    Debug.Log("Toggle mute for: " + soundCat.ToString());
    bool isMuted = BingoPop.Get().audioManager.CategoryMuted(soundCat);
    BingoPop.Get().audioManager.SetCategoryMuted(soundCat, !isMuted);
  }

  private void UpdateButtonStates() {
    bool lastVal = true;

    for (int i = 0; i < 3; ++i) {
      bool isMuted = BingoPop.Get().audioManager.CategoryMuted((SoundCategory)i);

      if (!isMuted) {
        CategoryButtons[i].SetState(true, BPButtonColor.BPButtonColors.Green);
        CategoryButtons[i].icon.material.SetFloat("_DesatAmount", 0f);
      } else {
        if (isMuted == lastVal) {
          CategoryButtons[i].SetState(true, BPButtonColor.BPButtonColors.Red);
          CategoryButtons[i].icon.material.SetFloat("_DesatAmount", 1f);
        }
      }
    }
  }
}
