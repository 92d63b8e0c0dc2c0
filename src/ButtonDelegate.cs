/*
 * Base for components that react to a button click. It caches the BPButton and BPUIButton on the
 * same object, and subclasses override OnClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDelegate : MonoBehaviour 
{
  private BPButton _button;
  private BPUIButton _uiButton;

  protected BPButton button
  {
    get
    {
      // The lazy lookup covers access before Awake, or a subclass Awake that skips base. It
      // retries on each access while the component is missing.
      if(_button == null)
      {
        _button = GetComponent<BPButton>();
      }
      return _button;
    }
  }

  protected BPUIButton uiButton
  {
    get
    {
      if(_uiButton == null)
      {
        _uiButton = GetComponent<BPUIButton>();
      }
      return _uiButton;
    }
  }

  protected virtual void Awake()
  {
    _button = GetComponent<BPButton>();
    _uiButton = GetComponent<BPUIButton>();
  }

  virtual public void OnClick()
  {
  }
}
