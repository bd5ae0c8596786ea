using UnityEngine;

/// <summary>
/// Base of the characters' powers. A character without a power carries this plain component, so the
/// finish can reset any character; a power adds the coroutine ExecuteKame that the power button starts.
/// </summary>
public class ControlledHabilitie : MonoBehaviour
{
	public virtual void ResetPower()
	{
		StopAllCoroutines();
	}

	public void OnFinishedPower()
	{
		SpecialHabilitiesManager.instance.OnFinishedPower();
	}
}
