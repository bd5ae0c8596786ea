/*
 * Vehicle whose rotation can be set directly; hits from tagged triggers spawn a pooled explosion
 * one unit above it and recycle the vehicle.
 */
using UnityEngine;

public class CarBehaviour : VehicleBehaviour {
    public void SetEuler(Vector3 v)
    {
        transform.eulerAngles = v;
    }

    private void OnTriggerEnter(Collider col)
    {
        if(col.tag == "shoot" || col.tag == "espada" || col.tag == "other_shoot")
        {
            var effect = PoolManager.Spawn("miniExplosion");
            effect.trans.position = transform.position + (Vector3.up * 1f);
                                    
            GetComponent<PoolItem>().Recycle();

            // Shots are recycled too, through a PoolItem on the collider or else on its parent;
            // espada hits leave the collider alone.
            if (col.tag == "shoot" || col.tag == "other_shoot")
            {
                if (col.GetComponent<PoolItem>())
                    col.GetComponent<PoolItem>().Recycle();
                else if (col.transform.parent != null && col.transform.parent.GetComponent<PoolItem>())
                    col.transform.parent.GetComponent<PoolItem>().Recycle();
            }
        }
    }
}
