// Stands in for Unity's EventSystems: the drag handler interface and the pointer data a drag hands to it.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 delta;
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}
}
