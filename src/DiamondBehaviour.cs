/*
 * Pickup trigger: when a Player-tagged collider enters, plays a sound, recycles the pooled parent
 * and credits GameController with diamonds.
 */
using UnityEngine;

public class DiamondBehaviour : MonoBehaviour
{


    void OnTriggerEnter ( Collider col )
    {
        if ( col.tag == "Player" )
        {
            AudioManager.instance.PlayClip ("Effects", "diamond");
            transform.parent.GetComponent<PoolItem>().Recycle();
            GameController.instance.OnTakenDiamonds();
        }
    }
}
