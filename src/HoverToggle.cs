using UnityEngine;
using UnityEngine.EventSystems;

public class HoverToggle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
{
    public GameObject toolTipObject;
    
    private bool wasTouching;
    
    /// <summary>
    /// The tooltip starts hidden. toolTipObject must be assigned.
    /// </summary>
    void Awake()
    {
        toolTipObject.SetActive(false);
    }
    
    /// <summary>
    /// Hides the tooltip when the last finger stops touching, so a tooltip shown by a touch closes when
    /// the touch ends.
    /// </summary>
    void Update()
    {
        if(Input.touchCount == 0 && wasTouching)
        {
            toolTipObject.SetActive(false);
        }
        wasTouching = Input.touchCount > 0;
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
