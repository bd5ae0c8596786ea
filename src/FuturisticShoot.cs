/*
 * A pooled projectile. SetProperties turns on its collider and first two children and starts
 * movement along dir at vel. Four seconds later, Pool stops it and hands it back through
 * PoolItem.Recycle. Initialize switches the collider, the children and movement off.
 */
using UnityEngine;

public class FuturisticShoot : MonoBehaviour
{
	public Vector3 dir;
    public float vel;
    public bool canMove;
    public FuturisticShoot() {
    }

	public void SetProperties(Vector3 direction,float speed  )
	{
        GetComponent<BoxCollider>().enabled = true;
        canMove = true;
		dir=direction;
        vel = speed;

        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);

        // Each call schedules its own recycle four seconds later.
        Invoke("Pool", 4f);
	}

	// Update is called once per frame
	void Update () {

        if (canMove)
        {
            // The direction is normalised so that vel alone sets the speed, in units per second
            // through deltaTime. Translate moves in local space.
            transform.Translate(dir.normalized * vel * Time.deltaTime);
        }
	}

	public void Initialize()
	{
		canMove=false;



        GetComponent<BoxCollider>().enabled = false;

        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
    }

	void Pool()
	{
		// Movement stops before recycling, though the collider and children stay on until
		// Initialize runs.
		canMove=false ;
		GetComponent<PoolItem>().Recycle();
	}
}
