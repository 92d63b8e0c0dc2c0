/*
 * Shows the pointer cursor texture while the mouse is over this UI element and restores the
 * default cursor on exit, both through BPCursor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverCursor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
  private string cursorDir = "Sprites/Mouse/pointer";

  private void Awake()
  {
  }
  
  public virtual void OnPointerEnter(PointerEventData eventData)
  {
    BPCursor.SetCursor(cursorDir);
  }
  
  public virtual void OnPointerExit(PointerEventData eventData)
  {
    BPCursor.SetCursor();
  }
}
