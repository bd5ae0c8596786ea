using UnityEngine;

/// <summary>
/// Reads swipes from the mouse button (a touch on the device). A press released within
/// minSwipeDistance pixels is a tap and hops forward; a longer drag hops along its longer axis.
/// </summary>
public class CrossyDirectionController : MonoBehaviour {

	public enum SwipeDirection { None, Up, Down, Left, Right }

	public float minSwipeDistance = 50;

	Vector3 pressPosition;
	bool pressed;

	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			pressed = true;
			pressPosition = Input.mousePosition;
		} else if (pressed && Input.GetMouseButtonUp (0)) {
			pressed = false;
			OnSwipe (GetSwipeDirection (Input.mousePosition - pressPosition));
		}
	}

	public SwipeDirection GetSwipeDirection (Vector3 delta) {
		if (delta.magnitude < minSwipeDistance)
			return SwipeDirection.Up;
		if (Mathf.Abs (delta.x) > Mathf.Abs (delta.y))
			return delta.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
		return delta.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
	}

	void OnSwipe (SwipeDirection direction) {
		if (PauseController.instance.onPause)
			return;
		// The first move of a waiting run starts it.
		if (GameController.instance.gState == GameController.GameState.WaitingToStart)
			GameController.instance.StartMoving ();
		CrossyController.instance.MoveCharacterRoutine (direction);
	}
}
