/*
 * Base behaviour for panels that slide horizontally with a TweenPosition. ShowWidget moves a panel
 * from x -2000 to 0 at its slot's y over FinishController's widgetAppearTime, and CloseWidget
 * moves it from 0 to 2000 over 0.35 seconds. state records which of the two ran last, and MayClose
 * returns true only in OPENED.
 */
using UnityEngine;

public class WidgetBehaviour : MonoBehaviour {

	public TweenPosition mTween;

	public WidgetState state;

	public enum WidgetState {
		CLOSED,
		OPENED,
		USING
	}

	public WidgetPosition currentWidgetPosition;

	public virtual void ShowWidget(WidgetPosition wPosition){

		if (!mTween) {

			mTween = GetComponent<TweenPosition> ();

		}

		mTween.enabled = true;
	
		currentWidgetPosition = wPosition;

		mTween.from = new Vector3 ( -2000, currentWidgetPosition.widgetPosition.y, 0 );
		mTween.to = new Vector3 ( 0.0f, currentWidgetPosition.widgetPosition.y, 0.0f );

		// Setting the value to from and resetting before PlayForward makes a widget already
		// mid-tween restart from off-screen.
		mTween.value = mTween.from;
		mTween.duration = FinishController.instance.widgetAppearTime;
		mTween.ResetToBeginning ();
		mTween.PlayForward ();

		state = WidgetState.OPENED;

	}

	/// <summary>
	/// Only caches the tween; it neither moves the widget nor changes state.
	/// </summary>
	public virtual void ShowWidget(){
		if (!mTween) {
			mTween = GetComponent<TweenPosition> ();
		}
	}

	public virtual void CloseWidget(){

		// mTween must already be set, by the inspector or an earlier ShowWidget call. The y value
		// comes from the last positioned ShowWidget.
		mTween.enabled = true;

		mTween.from = new Vector3 ( 0.0f, currentWidgetPosition.widgetPosition.y, 0.0f );
		mTween.to = new Vector3 ( 2000, currentWidgetPosition.widgetPosition.y, 0 );

		mTween.value = mTween.from;
		mTween.duration = 0.35f;
		mTween.ResetToBeginning ();
		mTween.PlayForward ();

		state = WidgetState.CLOSED;

	}

	public virtual bool MayShow(){
		return false;
	}

	public virtual bool MayClose(){

		if ( state == WidgetState.OPENED ) {

			return true;

		}

		return false;

	}

}
