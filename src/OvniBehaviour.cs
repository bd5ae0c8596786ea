/*
 * Drives one pooled flying saucer from elapsed time: UpdatePosition lowers it over a column, holds
 * it there with a ground laser, then lifts it away. If the player stands on that column's block
 * during the hover, DoAttack runs as a coroutine. It ends the game for the player and tweens them
 * up under the saucer. While abduciendo is set, UpdatePosition stops driving the descent and
 * ascent so the tweens keep control. The laser is unparented at initialization so it stays on the
 * ground, and OnRecycle parents it back to the saucer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class OvniBehaviour : EnemieBehaviour
{
    public Animation anim;
    public int x;
    public Vector3 startPosition;
    public Vector3 endPosition;
    float totalTime;
    public bool attacking = false;
    AnimationState animState;
    public CrossyController target;
    public BlockInfo block;
    public bool abduciendo = false;

    public Transform laser;
    public Material laserMaterial;

    float waitTime = 1.5f;
    float startAttackDuration = 1f;
    float endAttackDuration = 1f;

    public override void InitializeEnemie(int zPosition, int v)
    {
        base.InitializeEnemie(zPosition, v);
        // The descent takes 1 s, the hover 1.5 s and the ascent 1 s, so 3.5 s in all.
        totalTime = startAttackDuration + endAttackDuration + waitTime;
        x = v;
        abduciendo = false;
        target = null;
        transform.DOKill(false);
        transform.position = new Vector3(x, 15, zPosition);
        animState = anim[anim.clip.name];
        animState.speed = 0;
        animState.normalizedTime = 0;
        // v is the column x. If this lookup returns null, UpdatePosition looks the block up again.
        block = row.BlockInfoInX(x);
        anim.Play();
        startPosition = new Vector3(x, 15, zPosition);
        endPosition = startPosition;
        endPosition.y = 1.75f;

        laser.transform.parent = null;
        laser.localScale = new Vector3(0, 0.1f, 0);
        laser.transform.position = new Vector3(x, 0.55f, zPosition);
        // Renderer.material returns a per-renderer instance, so fading its alpha affects only this
        // saucer's laser.
        laserMaterial = laser.GetComponentInChildren<Renderer>().material;
        var c = laserMaterial.color;
        c.a = 0;
        laserMaterial.color = c; 
    }

    public void UpdatePosition(float t)
    {
        if (!abduciendo && t <= startAttackDuration)
        {
            attacking = false;
            transform.position = Vector3.Lerp(startPosition, endPosition, t / (startAttackDuration));
            // The laser grows and fades in over the last 0.35 s of the descent. At t = 0.8 the
            // factor is 0.15 / 0.35 ≈ 0.43, which gives alpha ≈ 0.21.
            if(t > 0.65f)
            {
                var c = laserMaterial.color;
                c.a = Mathf.Lerp(0, 0.5f, (t - 0.65f) / (0.35f));
                laserMaterial.color = c;
                laser.localScale = new Vector3(Mathf.Lerp(0, 1, (t - 0.65f) / (0.35f)), 0.1f, Mathf.Lerp(0, 1, (t - 0.65f) / (0.35f))); 
            }
        }
        else if (t > startAttackDuration && t <= startAttackDuration + waitTime)
        {
            var t2 = (startAttackDuration + waitTime) - t;
            if (!abduciendo)
            {
                laser.localScale = new Vector3(1, 0.1f, 1);
                transform.position = endPosition;
                    var c = laserMaterial.color;
                c.a = 0.5f;
                laserMaterial.color = c;
            }
            animState.normalizedTime = 1 - (t2 / (waitTime));
            attacking = true;

            // The abduciendo check stops the coroutine from starting twice, and a player who is
            // breaking or flying is not taken.
            if (!abduciendo)
            {
                if (block == null) block = CrossyUtilities.GetBlock(x, z);
                if (!PlayersManager.instance.player.isBreaking && !PlayersManager.instance.player.flying && PlayersManager.instance.player.currentBlockInfo == block)
                {
                    StartCoroutine("DoAttack", PlayersManager.instance.player);
                }
            }
        }
        else if(!abduciendo)
        {
            animState.normalizedTime = 0;
            attacking = false;
            var t2 = totalTime - t;
            // t2 goes from 1 to 0. The laser factor (t2 - 0.5) / 0.5 reaches 0 at t2 = 0.5, and
            // Mathf.Lerp clamps below that, so the laser is gone for the second half of the
            // ascent.
            laser.localScale = new Vector3(Mathf.Lerp(0, 1, (t2 - 0.5f) / (endAttackDuration - 0.5f)), 0.1f, Mathf.Lerp(0, 1, (t2 - 0.5f) / (endAttackDuration - 0.5f)));
            var c = laserMaterial.color;
            c.a = Mathf.Lerp(0, 0.5f, (t2 - 0.5f) / (endAttackDuration - 0.5f));
            laserMaterial.color = c;
            transform.position = Vector3.Lerp(startPosition, endPosition, (t2) / (endAttackDuration));
        }
    }

    public override void OnRecycle()
    {
        // Unparents the abducted target and returns the laser to the saucer before the object goes
        // back to the pool.
        if (target != null) target.transform.parent = null;
        laser.transform.SetParent(transform);
        transform.DOKill(false);
        StopAllCoroutines();
        base.OnRecycle();
    }

    public IEnumerator DoAttack(CrossyController p)
    {
        target = p;
        abduciendo = true;
        target.StopAllCoroutines();
        target.canswipe = false;
        target.mState = CrossyController.CrossyControllerState.Dead;
        target.scaring = true;
        target.GetComponent<BoxCollider>().enabled = false;
        AudioManager.instance.PlayClip("Effects", "abduction");
        // The loss is reported only when the target is the current player.
        if (PlayersManager.instance.player == p)
        {
            GameController.instance.OnLost(DieType.OVNI);
        }
        yield return target.transform.DOShakePosition(0.5f, 0.5f, 20, 90, false, true).WaitForCompletion();
        yield return target.transform.DOMove( target.currentBlockInfo.playerPosition, 0.25f, false).WaitForCompletion();

        // The player rises to 1.75 below the saucer's start, which is y = 13.25, over the same 2 s
        // as the saucer while the laser shrinks away.
        target.transform.DOMove(startPosition - Vector3.up * 1.75f, 2f, false);
        laser.DOScale(0, 0.25f);
        yield return transform.DOMove(startPosition, 2f, false).WaitForCompletion();
        // Clearing the flag hands movement back to UpdatePosition.
        abduciendo = false;
    }
}
