/// <summary>
/// Cause of a loss, passed to GameController.OnLost and sent to analytics.
/// </summary>
public enum DieType { Other, Vehicle, Water, Hole }
