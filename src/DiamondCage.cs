/*
 * Same pickup flow as the diamond trigger, but reports a cage through
 * GameController.OnTakenDiamondCage.
 */
using UnityEngine;

public class DiamondCage : MonoBehaviour
{
    void OnTriggerEnter ( Collider col )
    {
        if ( col.tag == "Player" )
        {
            AudioManager.instance.PlayClip ("Effects", "diamond");
            transform.parent.GetComponent<PoolItem>().Recycle();
            GameController.instance.OnTakenDiamondCage();
        }
    }
}
