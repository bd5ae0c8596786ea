/*
 * Forwards each UI drag event's pointer delta to the SkinEditor singleton's drag handling.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragZone : MonoBehaviour, IDragHandler
{

    public void OnDrag(PointerEventData eventData)
    {
        SkinEditor.instance.ProcessDrag(eventData.delta);
    }

}
