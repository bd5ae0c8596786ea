/*
 * Drives one pooled kraken attack from elapsed time rather than animation playback. The caller
 * passes t to UpdatePosition, which raises the kraken from below one side of the row, scrubs its
 * clip by hand, and sinks it again. While the clip is inside its splash window, the colliders are
 * on and every block of the row is unwalkable. OnFinishAttack undoes both, and OnRecycle calls it
 * so a pooled kraken leaves the row walkable.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class KrakenBehaviour : EnemieBehaviour
{
    public Animation anim;
    public List<Collider> cols;
    public Vector3 startPosition;
    public Vector3 endPosition;
    float totalTime;
    public bool attacking = false;
    AnimationState animState;
    public CrossyController target;
    public BlockInfo block;
    public bool aplastando = false;
    public bool splashed = false;

    float startAttackDuration = 1f;
    float animTime = 2.04f;
    float endAttackDuration = 1f;

    public override void InitializeEnemie(int zPosition, int v)
    {
        base.InitializeEnemie(zPosition, v);
        foreach (var item in cols)
        {
            item.enabled = false;
        }
        splashed = false;

        transform.DOKill(false);
        // Clears tweens and the coroutine left over from a previous use of this pooled object.
        StopCoroutine("DoAttack");

        animState = anim[anim.clip.name];
        // Speed 0 freezes the clip, so UpdatePosition chooses the frame through normalizedTime.
        animState.speed = 0;
        animState.normalizedTime = 0;
        anim.Play();
        // v picks the side: 0 places it left of the row facing -90 degrees, and any other value
        // places it right facing 90. Both start at y = -5 and surface at y = 0.5.
        if (v == 0)
        {
            transform.position = new Vector3(-4.15f, -5, zPosition);
            transform.localEulerAngles = new Vector3(0, -90, 0);
        }
        else
        {
            transform.position = new Vector3(12.15f, -5, zPosition);
            transform.localEulerAngles = new Vector3(0, 90, 0);
        }
        startPosition = transform.position;
        endPosition = startPosition;
        endPosition.y = 0.5f;
        animTime = anim["hit"].length;
        // With a 2.04 s hit clip the whole attack lasts 1 + 2.04 + 1 = 4.04 s.
        totalTime = startAttackDuration + endAttackDuration + animTime;
    }

    public void UpdatePosition(float t)
    {
        if (t <= startAttackDuration)
        {
            attacking = false;
            animState.normalizedTime = 0;
            transform.position = Vector3.Lerp(startPosition, endPosition, t / (startAttackDuration));
        }
        else if (t > startAttackDuration && t <= startAttackDuration + animTime)
        {
            transform.position = endPosition;

            // t3 is progress through the clip. At t = 2 with a 2.04 s clip, t2 = 1.04 and t3 ≈
            // 0.49, which is inside the 0.35 to 0.6 splash window. The splashed flag makes the
            // splash fire once per pass.
            var t2 = (startAttackDuration + animTime) - t;
            var t3 = 1 - (t2 / animTime);
            animState.normalizedTime = t3;
            if (!splashed && t3 > 0.35f && t3 < 0.6f)
            {
                foreach (var item in cols)
                {
                    item.enabled = true;
                }
                splashed = true;

                OnSplash(true);
            }
            else if (splashed && t3 >= 0.6f)
            {
                splashed = false;
                OnFinishAttack();
            }

            attacking = true;
        }
        else
        {
            // Covers a frame step that jumps from the splash window straight past the clip, so the
            // blocks are still released.
            if (attacking && splashed) OnFinishAttack();
            animState.normalizedTime = 1;
            attacking = false;
            var t2 = totalTime - t;
            // t2 runs from 1 down to 0 here, so the lerp carries the kraken from the surface back
            // to its start.
            transform.position = Vector3.Lerp(startPosition, endPosition, (t2) / (endAttackDuration));
        }
    }

    public override void OnRecycle()
    {
        OnFinishAttack();
        transform.DOKill(false);
        StopAllCoroutines();
        base.OnRecycle();
    }

    public void OnPlaySound()
    {
        // The sound plays only when the player is less than 4 units from the kraken along z.
        if (Mathf.Max(PlayersManager.instance.player.transform.position.z, transform.position.z) - Mathf.Min(PlayersManager.instance.player.transform.position.z, transform.position.z) < 4f)
        {
            AudioManager.instance.PlayClip("Effects", "krakenHit");
        }
    }

    public void OnFinishAttack()
    {
        foreach (var item in cols)
        {
            item.enabled = false;
        }
        foreach (var item in row.blocks)
        {
            item.mBlock.canWalk = true;
        }
    }

    public void OnSplash(bool doEffect)
    {
        if(doEffect) OnPlaySound();
        foreach (var item in row.blocks)
        {
            if(doEffect)
            {
                PoolItem pi2 = PoolManager.Spawn("miniExplosionWithWater");
                pi2.trans.position = item.mBlock.transform.position + Vector3.up * 0.5f;
            }
            item.mBlock.canWalk = false;
        }
    }
}
