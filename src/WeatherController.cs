using UnityEngine;

public class WeatherController : MonoBehaviour
{
    public enum weatherTypes { day, night, both }
    public static WeatherController instance;

    public Light sideLight;
    public Light frontLight;

    public Material detailsMaterialGreenMountain;
    public Material detailsMaterialDesert;
    public Material detailsMaterialSnowMountain;
    public Material detailsMaterialInferno;
    public Material detailsMaterialJurassic;
    public Material detailsMaterialCandy;
    public Material detailsMaterialFuture;
    public Shader dayDetailsShader;
    public Shader nightDetailsShader;

    /// <summary>
    /// MeteoritoController spawns meteors only when this is day.
    /// </summary>
    public weatherTypes weatherType;

    public bool update;

    // Use this for initialization
    private void Awake()
    {
        // Readers can use instance from Start onward; if several exist, the last Awake wins.
        instance = this;
    }
}
