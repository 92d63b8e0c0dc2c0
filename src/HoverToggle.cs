using UnityEngine;
using UnityEngine.EventSystems;

public class HoverToggle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
{
    public GameObject toolTipObject;
    
    /// <summary>
    /// The tooltip starts hidden. toolTipObject must be assigned.
    /// </summary>
    void Awake()
    {
        toolTipObject.SetActive(false);
    }
    
    /// <summary>
    /// Hides the tooltip whenever no finger is touching, so a tooltip shown by a touch closes when
    /// the touch ends.
    /// </summary>
    void Update()
    {
        if(Input.touchCount == 0)
        {
            toolTipObject.SetActive(false);
        }
    }
    
    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        toolTipObject.SetActive(true);
    }
    
    public virtual void OnPointerExit(PointerEventData eventData)
    {
        toolTipObject.SetActive(false);
    }
    
    public virtual void OnPointerUp(PointerEventData eventData)
    {
        toolTipObject.SetActive(false);
    }
    
    public virtual void OnPointerDown(PointerEventData eventData)
    {
        toolTipObject.SetActive(true);
    }
}
