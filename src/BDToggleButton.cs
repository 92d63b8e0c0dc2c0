/*
 * Base class for two-state buttons. Subclasses read and write the setting, a click flips it, and
 * StyleButton switches the background and icon to the on or off resource paths, both at Start and
 * after each click.
 */
using UnityEngine;
using Bingo.ReferenceData;
using UnityEngine.UI;

public abstract class BDToggleButton : ButtonDelegate {
  public string backgroundOnPath;
  public Sprite backgroundOn;
  public string backgroundOffPath;
  public Sprite backgroundOff;

  public string iconOnPath;
  public Sprite iconOn;
  public string iconOffPath;
  public Sprite iconOff;

  abstract protected void SetButtonValue(bool value);
  abstract protected bool GetButtonValue();

  virtual protected void Start() {
    StyleButton();
  }

  override public void OnClick() {
    base.OnClick();

    SetButtonValue(!GetButtonValue());
    StyleButton();
  }

  public void StyleButton() {
    if (GetButtonValue()) {
      // A null path leaves that part unchanged, so a toggle can change only its icon or only its
      // background.
      if (backgroundOnPath != null) {
        button.SetBackground(backgroundOnPath);
      }
      if (iconOnPath != null) {
        button.SetIcon(iconOnPath, false);
      }
    } else {
      if (backgroundOffPath != null) {
        button.SetBackground(backgroundOffPath);
      }
      if (iconOffPath != null) {
        button.SetIcon(iconOffPath, false);
      }
    }
  }

  virtual protected void Update() { }

}
