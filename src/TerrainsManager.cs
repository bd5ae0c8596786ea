/*
 * Holds per-clima terrain settings and tracks which clima the run is in. TerrainsManager is
 * reached through a static instance set in Awake. OnStartGame and OnClimaChange set currentClima
 * and call SetClimaData, which caches the matching TerrainMeshes entry, picks the next clima and
 * updates camera colour, particles and music. The Get methods read that cached entry, so one of
 * those two calls must come first. Each entry also owns ObstacleEffect lists that attach pooled
 * effects to cubes with a matching obstacle mesh and recycle them by row, by cube or all at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One clima's curves, meshes, materials, effect names, vehicles, audio and camera colour,
/// serialized so the list can be filled in the inspector.
/// </summary>
[Serializable]
public class TerrainMeshes
{
    public string name;
    public TerrainsManager.climaTypes clima;
    public bool hasBridge;

    public bool hasGrass = true;
    public bool hasWater = true;
    public bool hasTrain = false;
    public bool hasRail = true;

    public AnimationCurve grassProbabilityCurve;
    public AnimationCurve waterProbabilityCurve;
    public AnimationCurve railProbabilityCurve;
    public AnimationCurve trainProbabilityCurve;
    public AnimationCurve grassTogetherCurve;
    public AnimationCurve waterTogetherCurve;
    public AnimationCurve railTogetherCurve;
    public AnimationCurve trainTogetherCurve;

    public AnimationCurve creeperProbability;
    public AnimationCurve obstacleProbabilityByCube;
    public AnimationCurve detailProbabilityByCube;

    public AnimationCurve maxWaterVelocity;
    public AnimationCurve minWaterVelocity;
    public AnimationCurve averageDistanceBetweenVehicles;
    public AnimationCurve averageDistanceBetweenTrunks;

    public List<Mesh> detailMeshes;
    public List<Mesh> obstacleMeshes;

    public Material diffuseMaterial;
    public Material transparentMaterial;
    public Material riverMaterial;
    public Mesh creeperMesh;
    public Mesh[] mountainMesh;
    public Mesh railMesh;
    public Texture waterTexture;
    public string fallRiverEffectName;
    public string fallRiverClipName;

    public List<string> vehicleNames;

    public string markerID;
    public string pickUpName;
    public string platformName;

    public AudioClip clip;

    //efectos cubos
    public List<ObstacleEffect> obstacleEffects;

    //camera bg
    public Color cameraColor;

    public string RandomVehicleName()
    {
        // The int overload of Random.Range excludes its upper bound, so every index from 0 to
        // Count-1 can be picked.
        return vehicleNames[UnityEngine.Random.Range(0, vehicleNames.Count)];
    }

    public void AddEffectToBlock(CubeObjectInfo cube)
    {
        if (cube.hasObstacle && cube.obstacle.GetComponentInChildren<MeshFilter>() != null && cube.obstacle.GetComponentInChildren<MeshFilter>().mesh != null)
        {
            // Reading MeshFilter.mesh yields a per-object copy that Unity names after the shared
            // mesh plus " Instance", which is why the suffix is added. Only the first matching
            // effect is created.
            ObstacleEffect effect = obstacleEffects.Find(oe => oe.obstacleMesh.name + " Instance" == cube.obstacle.GetComponentInChildren<MeshFilter>().mesh.name);

            if (effect != null)
            {
                effect.CreateEffectAtCube(cube);
            }
        }
    }

    /// <summary>
    /// file is a block row; effects on cubes whose z equals it are recycled.
    /// </summary>
    public void RecycleEffectsForFile(int file)
    {
        foreach (ObstacleEffect effect in obstacleEffects)
        {
            effect.PoolEffect(file);
        }
    }

    public void RecycleEffectsForCube(CubeObjectInfo cube)
    {
        foreach (ObstacleEffect effect in obstacleEffects)
        {
            effect.PoolEffect(cube);
        }
    }

    public void RecycleEffects()
    {
        foreach (ObstacleEffect effect in obstacleEffects)
        {
            effect.PoolEffect();
        }
    }
}

/// <summary>
/// One pooled effect tied to one obstacle mesh, plus the cubes currently carrying it so they can be
/// recycled later.
/// </summary>
[Serializable]
public class ObstacleEffect
{
    public string effectPoolName;

    public Mesh obstacleMesh;
    public Vector3 position;

    public List<CubeObjectInfo> cubesWithEffect;

    public void CreateEffectAtCube(CubeObjectInfo cube)
    {
        // Registers the cube first. The spawned item then follows the cube at the local offset
        // position and is stored on cube.obstacleEffect for recycling.
        cubesWithEffect.Add(cube);

        PoolItem poolItem = PoolManager.Spawn(effectPoolName);
        poolItem.trans.SetParent(cube.transform);
        poolItem.trans.localPosition = position;

        cube.obstacleEffect = poolItem.gameObject;
    }

    public void PoolEffect(int file = -1)
    {
        // Walks backwards so RemoveAt does not skip the next cube. A file of -1 removes every
        // cube; any other value removes only cubes whose z matches.
        for (int i = cubesWithEffect.Count - 1; i >= 0; i--)
        {
            CubeObjectInfo cube = cubesWithEffect[i];

            if (file == -1 || (file != -1 && cube.z == file))
            {
                if (cube.obstacleEffect != null)
                {
                    // Detaches the effect from the cube before returning it to the pool, then
                    // clears the cube's reference.
                    cube.obstacleEffect.transform.parent = null;
                    cube.obstacleEffect.GetComponent<PoolItem>().Recycle();
                    cube.obstacleEffect = null;
                }
                cubesWithEffect.RemoveAt(i);
            }
        }

        if (file == -1)
        {
            cubesWithEffect.Clear();
        }
    }

    public void PoolEffect(CubeObjectInfo cube)
    {
        // Cubes not registered with this effect are left alone.
        if (cubesWithEffect.Contains(cube))
        {
            if (cube.obstacleEffect != null)
            {
                cube.obstacleEffect.transform.parent = null;
                cube.obstacleEffect.GetComponent<PoolItem>().Recycle();
                cube.obstacleEffect = null;
            }
            cubesWithEffect.Remove(cube);
        }
    }
}

public class TerrainsManager : MonoBehaviour
{
    /// <summary>
    /// Values 0 to 11 in declaration order.
    /// </summary>
    public enum climaTypes : int
    {
        montanaVerde,
        desierto,
        montanaNieve,
        infierno,
        jurassic,
        candy,
        futuristic,
        tribal,
        stadio,
        castle,
        apocalypsis,
        city
    }

    public climaTypes currentClima;
    public climaTypes nextClima;

    [SerializeField]
    public List<TerrainMeshes> terrainsMeshes;
    public static TerrainsManager instance;

    //Niebla posartículas nieve y cookies
    public GameObject snowFlakes;
    public GameObject cookiesFlakes;

    [ContextMenu("SetMusic")]
    public void SetMusic()
    {
    }

    /// <summary>
    /// Cached by SetClimaData; null until OnStartGame or OnClimaChange has run.
    /// </summary>
    TerrainMeshes currentTerrainData;

    void Awake()
    {
        instance = this;
    }

    // A run starts in the first clima of the list; each change moves on to the next one.
    public void OnStartGame()
    {
        currentClima = terrainsMeshes[0].clima;
        SetClimaData();
    }

    public void OnClimaChange()
    {
        currentClima = nextClima;
        SetClimaData();
    }

    void SetClimaData()
    {
        currentTerrainData = GetCurrentTerrainData();
        // The next clima is the list entry after the current one, wrapping around: with three
        // entries, index 2 gives (2+1)%3 = 0. GetCurrentTerrainData returns the first match, so if
        // a clima appears more than once, stepping starts from its first entry.
        nextClima = terrainsMeshes[(terrainsMeshes.IndexOf(currentTerrainData) + 1) % terrainsMeshes.Count].clima;
        Camera.main.backgroundColor = currentTerrainData.cameraColor;
        // Snow flakes show only on montanaNieve and cookie flakes only on candy.
        snowFlakes.SetActive(currentClima == climaTypes.montanaNieve);
        cookiesFlakes.SetActive(currentClima == climaTypes.candy);
        MusicManager.instance.PlayMusic(true);
    }

    public Mesh GetRandomDetail()
    {
        return currentTerrainData.detailMeshes[UnityEngine.Random.Range(0, currentTerrainData.detailMeshes.Count)];
    }

    public Mesh GetRandomObstacle()
    {
        return currentTerrainData.obstacleMeshes[UnityEngine.Random.Range(0, currentTerrainData.obstacleMeshes.Count)];
    }

    public Mesh GetObstacle(int id)
    {
        // id indexes the current terrain's obstacleMeshes and must be between 0 and Count-1.
        return currentTerrainData.obstacleMeshes[id];
    }

    public Material GetCurrentNormalMaterial()
    {
        return currentTerrainData.diffuseMaterial;
    }

    public Material GetCurrentTransparentMaterial()
    {
        return currentTerrainData.transparentMaterial;
    }

    public Mesh GetCurrentCreeperMesh()
    {
        return currentTerrainData.creeperMesh;
    }

    public Mesh GetCurrentMountainMesh()
    {
        // Each call can return a different mountain mesh.
        return currentTerrainData.mountainMesh[UnityEngine.Random.Range(0, currentTerrainData.mountainMesh.Length)];
    }

    public Mesh GetCurrentRailMesh()
    {
        return currentTerrainData.railMesh;
    }

    public string GetWaterEffectName()
    {
        return currentTerrainData.fallRiverEffectName;
    }

    public string GetWaterEffectClipName()
    {
        return currentTerrainData.fallRiverClipName;
    }

    public Material GetCurrentRiverMaterial()
    {
        return currentTerrainData.riverMaterial;
    }

    public Texture GetCurrentWaterTexture()
    {
        return currentTerrainData.waterTexture;
    }

    public string GetMarkerID()
    {
        return currentTerrainData.markerID;
    }

    public AudioClip GetCurrentMusic()
    {
        return currentTerrainData.clip;
    }

    [ContextMenu("CopyCurves")]
    public void CopyCurves()
    {
        foreach (var data in terrainsMeshes)
        {
            // Every entry except montanaVerde gets a new two-key curve built from the first two
            // keys of entry 0's creeperProbability. Entry 0 therefore needs at least two keys, and
            // any further keys are dropped. Each entry gets its own curve object.
            if (data.clima == climaTypes.montanaVerde)
                continue;

            Keyframe[] kfs = new Keyframe[2];
            kfs[0] = new Keyframe(terrainsMeshes[0].creeperProbability.keys[0].time, terrainsMeshes[0].creeperProbability.keys[0].value, terrainsMeshes[0].creeperProbability.keys[0].inTangent, terrainsMeshes[0].creeperProbability.keys[0].outTangent);
            kfs[1] = new Keyframe(terrainsMeshes[0].creeperProbability.keys[1].time, terrainsMeshes[0].creeperProbability.keys[1].value, terrainsMeshes[0].creeperProbability.keys[1].inTangent, terrainsMeshes[0].creeperProbability.keys[1].outTangent);
            data.creeperProbability = new AnimationCurve(kfs);
        }
    }

    public TerrainMeshes GetCurrentTerrainData()
    {
        // First entry whose clima matches, or null if none does.
        return terrainsMeshes.Find(tm => tm.clima == currentClima);
    }
}
