/*
 * Runs a character power that plays an attack animation and sound, breaks the player's current
 * block after half a second, then returns to idle. Locally, ExecuteKame locks swiping, records the
 * target block, notifies the opponent in online challenges, awaits the shared routine, then
 * finishes and resets.
 */
using UnityEngine;
using System.Collections;

public class AbuComponent : ControlledHabilitie
{
    public AbuComponent()
    {
    }

    /// <summary>
    /// Restores swiping and clears breaking; stopping coroutines cancels an interrupted routine so
    /// the player stays usable.
    /// </summary>
    public override void ResetPower()
    {
        this.player.canswipe = true;
        this.player.isBreaking = false;
        base.StopAllCoroutines();
        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        this.player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);
        this.player.canswipe = false;
        this.player.isBreaking = true;
        lastTargetBlock = this.player.currentBlockInfo;
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }
        // Waits the routine's full 1.25 seconds (0.5 + 0.75), so finishing and resetting follow
        // the block break.
        yield return base.StartCoroutine("CommonRoutine");
        this.OnFinishedPower();
        this.ResetPower();
    }

    public override void ReceiveExecutePower()
    {
        // Remote triggers run only the shared routine, skipping the local swipe lock and reset.
        base.StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }

    public IEnumerator CommonRoutine()
    {
        GetComponent<Animation>().Play("atackEdited");
        AudioManager.instance.PlayClip("Characters", "sword_gyro");
        yield return new WaitForSeconds(0.5f);
        // The first argument is true only when this component's player is the local player.
        this.player.currentBlockInfo.mBlock.BreakBlock(PlayersManager.instance.player == this.player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, false);
        yield return new WaitForSeconds(0.75f);
        GetComponent<Animation>().Play("idle");
    }
}
