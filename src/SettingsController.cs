using UnityEngine;

/// <summary>
/// The settings screen; newName is the name last typed for online play.
/// </summary>
public class SettingsController : MonoBehaviour
{
    public static SettingsController instance;
    public string newName;

    void Awake()
    {
        instance = this;
    }
}
