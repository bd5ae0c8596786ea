/*
 * Runs a dash power for a character: ExecuteKame blocks swiping, plays the attack clips and
 * repeatedly runs SonicRoutine, which clears any obstacle on the cube ahead, slides the player one
 * cube forward and updates distance and score. The dash continues until a minimum number of steps
 * is reached and the player stands on a safe cube. ResetPower stops the component's coroutines and
 * returns the character to idle, and is also how ExecuteKame ends.
 */
using UnityEngine;
using System.Collections;

public class DeadpoolComponent : ControlledHabilitie
{

    /// <summary>
    /// Read by the CubeObjectInfo explosion handler to keep the player from falling while the dash
    /// runs.
    /// </summary>
    public bool attacking;

    public override void ResetPower()
    {
        // StopAllCoroutines also ends ExecuteKame and SonicRoutine if they are still running.
        StopAllCoroutines();
        StartCoroutine("ResetAnimation");

    }


    //activa el poder y resetea la animación 
    public IEnumerator ExecuteKame()
    {
        attacking = true;
        CrossyController.instance.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);
        CrossyController.instance.canswipe = false;
        // With scaring set, the explosion fall check on CubeObjectInfo is skipped.
        CrossyController.instance.scaring = true;
        GetComponent<Animation>().Play("startAttack");
        int walkDistance = 0;
        // Integer Random.Range excludes the upper bound, so the minimum is 10 or 11 steps.
        int minToWalk = Random.Range(10, 12 );
        bool walking = true;

        PoolItem piE = PoolManager.Spawn("miniExplosion");
        piE.trans.position = transform.position;
        yield return new WaitForSeconds(GetComponent<Animation>()["startAttack"].length);
        GetComponent<Animation>().Play("attacking");
        while (walking)
        {
            yield return StartCoroutine("SonicRoutine");
            walkDistance++;
            // Stops only past the minimum and on a cube that is not water, not a hole and has no
            // obstacle; with minToWalk 10 and water on step 10, the dash goes on to step 11 and
            // checks again.
            if (walkDistance >= minToWalk
                && CrossyController.instance.currentBlockInfo.cubeType != TerrainBuilder.cubeTypes.water
                && CrossyController.instance.currentBlockInfo.cubeType != TerrainBuilder.cubeTypes.hole
                && !(CrossyController.instance.currentBlockInfo.hasObstacle)
                )
            {
                walking = false;
            }
        }
        GetComponent<Animation>().Play("finishAttack");
        // Waits one second less than the finishAttack clip before swipes are allowed again.
        yield return new WaitForSeconds(GetComponent<Animation>()["finishAttack"].length - 1);

        CrossyController.instance.canswipe = true;

        OnFinishedPower();
        // Called last because its StopAllCoroutines also ends this coroutine.
        ResetPower(); //para vovler a su lugar
    }

    public IEnumerator ResetAnimation()
    {
        attacking = false;
        GetComponent<Animation>().Play("startAttack");
        yield return new WaitForSeconds(0.01f);
        GetComponent<Animation>().Play("idle");

    }


    public IEnumerator SonicRoutine()
    {
        // rowIndexInList is the x index within a row and fileIndexInList the row index;
        // UpdateNextPos moves them one step Up.
        int nextPosX = CrossyController.instance.currentBlockInfo.rowIndexInList;
        int nextPosZ = CrossyController.instance.currentBlockInfo.fileIndexInList;

        CrossyController.instance.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
        CrossyController.instance.lastLookDirection = CrossyDirectionController.SwipeDirection.Up;
        CrossyController.instance.UpdateNextPos(CrossyController.instance.lastLookDirection, ref nextPosZ, ref nextPosX);

        bool insideLimits = nextPosZ >= 0 && nextPosZ < TerrainBuilder.instance.maxFiles
            && (nextPosX >= 0 && nextPosX < TerrainBuilder.instance.maxRowLength);

        // Outside the grid nothing moves, but the caller still counts the step toward minToWalk.
        if (insideLimits)
        {
            CubeObjectInfo nextCube = TerrainBuilder.instance.cubeList[nextPosZ].rowCubesList[nextPosX];
                      


            if ( nextCube.hasObstacle || nextCube.hasDetail )
            {


                if (nextCube.obstacle != null)
                {

                    // A catapult spans two cubes: both cubes held by its trigger lose hasObstacle,
                    // and the obstacle recycled is the one on cube1.
                    if (nextCube.obstacle.GetComponent<CatapultController>())
                    {
                        nextCube.obstacle.transform.GetChild(0).GetComponent<TriggerCatapult>().cube1.hasObstacle = false;
                        nextCube.obstacle.transform.GetChild(0).GetComponent<TriggerCatapult>().cube2.hasObstacle = false;
                    }

                    else
                    {
                        nextCube.hasObstacle = false;
                        nextCube.hasDetail = false;
                    }

                    PoolItem pi = PoolManager.Spawn("miniExplosion");
                    pi.trans.position = nextCube.obstacle.transform.position;
                    AudioManager.instance.PlayClip("Characters", "destroyObstacle");

                    if (nextCube.obstacle.GetComponent<CatapultController>())
                        nextCube.obstacle.transform.GetChild(0).GetComponent<TriggerCatapult>().cube1.obstacle.GetComponent<PoolItem>().Recycle();


                    else
                        nextCube.obstacle.GetComponent<PoolItem>().Recycle();
                    TerrainsManager.instance.terrainsMeshes.ForEach(tm => tm.RecycleEffectsForCube(nextCube));


                }
            }
            Vector3 initPosition = CrossyController.instance.transform.position;

            float timer = 0.0f;
            float lerpTime = 0.07f;
            Vector3 lerpPosition = Vector3.zero;

            // Slides over 0.07 s with y held at baseHeight; the last pass has a ratio of at least
            // 1, which Vector3.Lerp clamps, so the player ends exactly above the next cube.
            while (timer / lerpTime < 1.0f)
            {
                timer += Time.deltaTime;
                lerpPosition = Vector3.Lerp(initPosition, nextCube.transform.position, timer / lerpTime);
                lerpPosition.y = CrossyController.instance.baseHeight;
                CrossyController.instance.transform.position = lerpPosition;
                yield return null;
            }


            if (CrossyController.instance.lastLookDirection == CrossyDirectionController.SwipeDirection.Up)
            {
                // Passing the furthest point reached counts as progress: unlocks and score use the
                // new distance and the maximum rises with it; stepping forward after a retreat
                // only raises forwardDistance.
                if (CrossyController.instance.maxForwardDistance == CrossyController.instance.forwardDistance)
                {
                    CrossyController.instance.forwardDistance++;
                    UnlockCharacterController.instance.CheckDistanceUnlocks(CrossyController.instance.forwardDistance);

                    ScoreManager.instance.UpdateDistance(CrossyController.instance.forwardDistance);
                    CrossyController.instance.maxForwardDistance = CrossyController.instance.forwardDistance;

                }
                else
                {
                    CrossyController.instance.forwardDistance++;
                }


            }

            else if (CrossyController.instance.lastLookDirection == CrossyDirectionController.SwipeDirection.Down)
            {
                CrossyController.instance.forwardDistance--;
            }


            // The reached cube becomes the player's current one, which the next step and
            // ExecuteKame's stop check read.
            CrossyController.instance._currentBlockInfo = nextCube;
        }
        yield return null;
    }
}
