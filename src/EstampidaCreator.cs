/*
 * Drives stampedes across one terrain row. Update counts time toward the next herd; shortly before
 * it is due a scream plays and a single pooled liebre runs ahead, then CreateDinosaur spawns
 * pooled dinosaurs at short intervals until the herd is complete, after which the timers reset
 * with a new random pause. Spawns enter beyond the row's first cube when row.direction is 1,
 * beyond its last cube otherwise, and each gets the direction and a speed through
 * DinosaurBehaviour.SetValues.
 */
using UnityEngine;

public class EstampidaCreator : MonoBehaviour
{
    public RowCubeInfo row;
    public float vel;

    public float createTimer;
    public float createInterval;
    public GameObject wagonPrefab;
    public int dinosCount;

    public float nextManadaTime;
    public float manadaInterval;

    void Start()
    {

        // Herd speed for this row, 11 to 12; the leading liebre always uses 12.
        vel = Random.Range(11f, 12f);

        // Delay before the first herd member; later members use 0.2 to 0.3 s.
        createInterval = Random.Range(0.5f, 3f);

        // Pause before the first herd; later pauses are 4 to 6.5 s.
        manadaInterval = Random.Range(0.3f, 7f);

        CreateSomeDinosaurs();

	}

    void CreateSomeDinosaurs()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {

        nextManadaTime += Time.deltaTime;

        // The warning fires 0.3 s before the herd is due and only while dinosCount is 0; raising
        // the count to 1 stops it repeating. Because the herd is always due later, the warning
        // comes first in every herd.
        if( nextManadaTime > (manadaInterval - 0.3f) && dinosCount == 0 )
        {
            AudioManager.instance.PlayClip("Effects", "scream");

            if (row.direction == 1)
            {
                PoolItem pi = PoolManager.Spawn("liebre");
                pi.transform.position = row.rowCubesList[0].gameObject.transform.position - Vector3.right * 4f + Vector3.up * 0.45f;
                pi.GetComponent<DinosaurBehaviour>().SetValues(row.direction, 12);
                


            }
            else
            {
                PoolItem pi = PoolManager.Spawn("liebre");
                pi.transform.position = row.rowCubesList[TerrainBuilder.instance.maxRowLength - 1].gameObject.transform.position + Vector3.right * 4f + Vector3.up * 0.45f;
                pi.GetComponent<DinosaurBehaviour>().SetValues(row.direction, 12);
                
            }

            dinosCount++;
        }

        // The warning leaves dinosCount at 1 and each herd spawn raises it before CreateDinosaur,
        // so spawns run at counts 2 to 6, five CreateDinosaur calls per herd, before everything
        // resets.
        if( nextManadaTime > manadaInterval )
        {
            createTimer += Time.deltaTime;
            if( createTimer > createInterval )
            {
                dinosCount++;
                createTimer = 0;
                createInterval = Random.Range(0.2f, 0.3f);
                CreateDinosaur();
                if( dinosCount >= 6)
                {
                    nextManadaTime = 0;
                    manadaInterval = Random.Range(4f, 6.5f);
                    dinosCount = 0;

                }
            }
        }
	
	}

    public void CreateDinosaur ()
    {
        PoolItem pi = PoolManager.Spawn("dinosaur");

        // Count 2 is the first herd spawn, so the stampede sound plays once per herd.
        if (dinosCount == 2)
        {
            AudioManager.instance.PlayClip("Effects", "estampida");
        }

        if (row.direction == 1)
        {
            // About 40% of spawns are one full-size dinosaur; the rest are a pair at half scale,
            // one unit ahead and one behind in z, raised 0.5 and 2 to 4 units out.
            if (Random.value > 0.6f)
            {

                pi.trans.localScale = new Vector3(1f, 1f, 1f);
                pi.transform.position = row.rowCubesList[0].gameObject.transform.position - Vector3.right * 3;
                pi.GetComponent<DinosaurBehaviour>().SetValues(row.direction, vel);
            }
            else
            {
                pi.trans.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                pi.transform.position = row.rowCubesList[0].gameObject.transform.position - Vector3.right * Random.Range(2f, 4f) + Vector3.forward + Vector3.up * 0.5f;
                pi.GetComponent<DinosaurBehaviour>().SetValues(row.direction, vel);

                PoolItem pi2 = PoolManager.Spawn("dinosaur");
                pi2.trans.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                pi2.transform.position = row.rowCubesList[0].gameObject.transform.position - Vector3.right * Random.Range(2f, 4f) - Vector3.forward + Vector3.up * 0.5f;
                pi2.GetComponent<DinosaurBehaviour>().SetValues(row.direction, vel);
                
            }
        }
        else
        {
            if (Random.value > 0.6f)
            {
                pi.trans.localScale = new Vector3(1f, 1f, 1f);
                pi.transform.position = row.rowCubesList[TerrainBuilder.instance.maxRowLength - 1].gameObject.transform.position + Vector3.right * 4;
                pi.GetComponent<DinosaurBehaviour>().SetValues(row.direction, vel);
            }
            else
            {
                pi.trans.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                pi.transform.position = row.rowCubesList[TerrainBuilder.instance.maxRowLength - 1].gameObject.transform.position + Vector3.right * Random.Range(2f, 4f) + Vector3.forward + Vector3.up * 0.5f;
                pi.GetComponent<DinosaurBehaviour>().SetValues(row.direction, vel);

                PoolItem pi2 = PoolManager.Spawn("dinosaur");
                pi2.trans.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                pi2.transform.position = row.rowCubesList[TerrainBuilder.instance.maxRowLength - 1].gameObject.transform.position + Vector3.right * Random.Range(2f, 4f) - Vector3.forward + Vector3.up * 0.5f;
                pi2.GetComponent<DinosaurBehaviour>().SetValues(row.direction, vel);
            }



        }
    }

    /// <summary>
    /// Places one dinosaur on the row's entry cube instead of beyond it and returns it to the
    /// caller.
    /// </summary>
    public GameObject CreateStartDinosaur()
    {

        PoolItem pi = PoolManager.Spawn("dinosaur");

        if (row.direction == 1)
        {
            pi.transform.position = row.rowCubesList[0].gameObject.transform.position + Vector3.up;
            pi.GetComponent<DinosaurBehaviour>().SetValues(row.direction, vel);

        }
        else
        {
            pi.transform.position = row.rowCubesList[TerrainBuilder.instance.maxRowLength - 1].gameObject.transform.position;
            pi.GetComponent<DinosaurBehaviour>().SetValues(row.direction, vel);
            
        }

        return pi.gameObject;

    }

}
