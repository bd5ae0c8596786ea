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

    /// <summary>
    /// Each run is day or night at even odds. Night keeps only the front light and gives the
    /// details their night shader.
    /// </summary>
    public void OnStartGame()
    {
        weatherType = Random.value < 0.5f ? weatherTypes.day : weatherTypes.night;
        sideLight.enabled = weatherType == weatherTypes.day;

        Shader shader = weatherType == weatherTypes.day ? dayDetailsShader : nightDetailsShader;
        foreach (Material m in new Material[] { detailsMaterialGreenMountain, detailsMaterialDesert, detailsMaterialSnowMountain, detailsMaterialInferno, detailsMaterialJurassic, detailsMaterialCandy, detailsMaterialFuture })
        {
            m.shader = shader;
        }
    }
}
