/*
 * A character power: ExecuteKame enlarges the character for powerDuration with an explosion at
 * each end, and AplastarObstaculo swaps the jump curve and destroys an obstacle on the landing
 * block.
 */
using UnityEngine;
using System.Collections;

public class JakeComponent : ControlledHabilitie
{
    public float powerDuration;
    public AnimationCurve aplastarCurve;
    public bool activated;

    public override void ResetPower()
    {
        activated = false;
        transform.localScale = Vector3.one;
        StopAllCoroutines();
        GetComponent<Animation>().Play("idle");
    }


    public IEnumerator ExecuteKame()
    {

        // Swiping is blocked for the first 0.1 s while the character grows.
        CrossyController.instance.canswipe = false;
        transform.localScale = Vector3.one * 3;
        PoolItem pi = PoolManager.Spawn("miniExplosion");
        pi.trans.position = CrossyController.instance.currentBlockInfo.transform.position + Vector3.up;
        yield return new WaitForSeconds(0.1f);
        activated = true;
        CrossyController.instance.canswipe = true;
        yield return new WaitForSeconds(powerDuration);
        PoolItem pi2 = PoolManager.Spawn("miniExplosion");
        pi2.trans.position = CrossyController.instance.currentBlockInfo.transform.position + Vector3.up;
        yield return new WaitForSeconds(0.1f);
        OnFinishedPower();
        // ResetPower also stops all coroutines on this component, including this one, and returns
        // to idle at normal scale.
        ResetPower();
    }

    public void AplastarObstaculo()
    {
        CrossyController.instance.jumpCurve = this.aplastarCurve;
        // The obstacle is removed 0.2 s into the jump.
        Invoke("CreateEffect", 0.2f);
    }

    private void CreateEffect()
    {
        if (CrossyController.instance.currentBlockInfo.hasObstacle)
        {
            CrossyController.instance.currentBlockInfo.hasObstacle = false;
            // The flag is cleared before recycling, and every terrain mesh drops its effects for
            // this block.
            CrossyController.instance.currentBlockInfo.obstacle.GetComponent<PoolItem>().Recycle();
            TerrainsManager.instance.terrainsMeshes.ForEach(tm => tm.RecycleEffectsForCube(CrossyController.instance.currentBlockInfo));
            AudioManager.instance.PlayClip("Characters", "destroyObstacle");
            PoolItem pi = PoolManager.Spawn("miniExplosion");
            pi.trans.position = CrossyController.instance.currentBlockInfo.transform.position + Vector3.up;
            // The character's own jump curve is restored 0.3 s later, only when an obstacle was
            // destroyed.
            Invoke("SetOriginalJumpCurve", 0.3f);
        }
    }

    void SetOriginalJumpCurve()
    {
        CrossyController.instance.jumpCurve = CrossyController.instance.currentCharacter.GetComponent<CharacterInformation>().jumpCurve;
    }
}
