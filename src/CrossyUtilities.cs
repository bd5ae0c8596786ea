/*
 * Static grid helpers. They find the neighbouring block one step in a swipe direction by asking
 * the terrain generator for the row at z and then the block at x, and they check column and row
 * bounds. They also destroy vehicles and creepers inside a sphere, playing sounds and effects once
 * if anything broke.
 */
using UnityEngine;

public class CrossyUtilities {

    // Check block availability based on current position and direction of movement
    public static bool IsBlockAvailable(CrossyDirectionController.SwipeDirection dir, int x, int z)
    {
        return NextCubeInSwipeDirection(dir, x, z) != null;
    }

	public static bool IsBlockAvailable(CrossyDirectionController.SwipeDirection dir, BlockInfo currentBlock)
	{
		return NextCubeInSwipeDirection(dir, currentBlock.x, currentBlock.z) != null;
	}

	public static BlockInfo GetNextBlockInDirection(CrossyDirectionController.SwipeDirection dir, int x, int z)
	{
		return NextCubeInSwipeDirection(dir, x, z);
	}

	public static BlockInfo GetNextBlockInDirection(CrossyDirectionController.SwipeDirection dir, BlockInfo currentBlock)
	{
		return NextCubeInSwipeDirection(dir, currentBlock.x, currentBlock.z);
	}

	/// <summary>
	/// Shifts x or z by one for the given direction; any other direction leaves both coordinates
	/// unchanged, so the current block is returned. The result is null when the shifted x falls
	/// outside columns 0 to 8; z is not bounds-checked here.
	/// </summary>
	public static BlockInfo NextCubeInSwipeDirection(CrossyDirectionController.SwipeDirection dir, int x, int z)
	{
		if (dir == CrossyDirectionController.SwipeDirection.Down)
		{
			z--;
		}
		else if (dir == CrossyDirectionController.SwipeDirection.Up)
		{
			z++;
		}
		else if (dir == CrossyDirectionController.SwipeDirection.Right)
		{
			x++;
		}
		else if (dir == CrossyDirectionController.SwipeDirection.Left)
		{
			x--;
		}


		BlockInfo block = null;

		if (InsideLimits(x))
		{
			block = TerrainGenerator.instance.RowInZ(z).BlockInfoInX(x);
		}

		return block;
	}

	public static bool InsideLimits(int x)
	{
		// Valid columns are 0 through 8, so x = 9 fails.
		return !(x < 0 || x >= 9);
	}

	public static bool InsideLimits(int x,int z) {
		BasicRow beginRow = TerrainGenerator.instance.currentRows [0];
		BasicRow endRow = TerrainGenerator.instance.currentRows [(int)(TerrainGenerator.instance.range - 1)];
		// z must lie above the first loaded row's z and at most at the last row's z within the
		// range window.
		return !(x < 0 || x >= 9 || z <= beginRow.zPosition || z > endRow.zPosition);
	}

	public static BlockInfo GetBlock(int x, int z) {
		return TerrainGenerator.instance.RowInZ (z).BlockInfoInX (x);
	}

	/// <summary>
	/// force is a flag mask: a vehicle is removed only when VEHICLES is set, and a creeper only
	/// when CREEPERS is set.
	/// </summary>
	public static void BreakOtherObstacles(Vector3 position, float range, BREAK_TYPE type = BREAK_TYPE.CHARACTER , BREAK_FORCE force = BREAK_FORCE.ALL_OBSTACLES, bool doEffect = false) {
		int num = 0;

		Collider[] col_found = Physics.OverlapSphere(position, range);
		foreach (Collider col in col_found)
		{

			if (col.tag == "vehicle" && (force & BREAK_FORCE.VEHICLES) == BREAK_FORCE.VEHICLES) {
				PoolItem mini_explosion = PoolManager.Spawn("miniExplosion");
				mini_explosion.trans.position = col.transform.position + Vector3.up * 1f;
				col.GetComponent<PoolItem>().Recycle();
				num++;
			} else if (col.tag == "creeper" && (force & BREAK_FORCE.CREEPERS) == BREAK_FORCE.CREEPERS) {
				// The break type picks the explosion reason; any type other than CHARACTER or
				// COLLISION counts as NEAR_PLAYER.
				CREEPER_EXPLODE_REASON reason = CREEPER_EXPLODE_REASON.NONE;
				if (type == BREAK_TYPE.CHARACTER) {
					reason = CREEPER_EXPLODE_REASON.CHARACTER_ATTACK;
				} else if (type == BREAK_TYPE.COLLISION) {
					reason = CREEPER_EXPLODE_REASON.COLLISION;
				} else {
					reason = CREEPER_EXPLODE_REASON.NEAR_PLAYER;
				}
				col.gameObject.GetComponent<CreeperBehaviour>().Explode(reason);
				num++;
			}
		}

		// The destroy sound plays once per call rather than once per object, and only when at
		// least one object broke.
		if (num > 0) {
			AudioManager.instance.PlayClip("Characters","destroyObstacle");
			if (doEffect) {
				if (doEffect) {
					AudioManager.instance.PlayClip ("Characters", "CreeperExplode");
					PoolItem creeper_explode = PoolManager.Spawn ("creeperExplosion", position + Vector3.up * 0.5f);
					creeper_explode.trans.GetChild (0).GetComponent<ParticleSystemRenderer> ().sharedMaterial = TerrainGenerator.instance.currentWorld.diffuse_material;                    
				}
			}
		}

	}
}
