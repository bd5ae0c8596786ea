/*
 * Holds a character's movement state (current and previous blocks and trunks, ground state, facing
 * and moving directions) and maps a swipe direction to a one-unit step on the grid.
 */
using UnityEngine;
using DG.Tweening;

public class CrossyBehaviour : MonoBehaviour {

	public Transform mTrans;
	public CrossyControllerGroundState _groundState;
	public float moveVelocity = 0;		// character's moving speed
	public float rotateVelocity = 0;
	public Vector3 stepFinishPosition = Vector3.zero;

	public float baseHeight = 0;
	
	// Direction's status when the stepping is finished
	public CrossyDirectionController.SwipeDirection lastLookDirection;
	// Moving direction of the character
	public CrossyDirectionController.SwipeDirection movingDirection;

	public bool rotating = false;

	// Block information
	public BlockInfo beforeBlockInfo = null;
	public BlockInfo _currentBlockInfo = null;
	public BlockInfo currentBlockInfo {
		get {
			return _currentBlockInfo;
		}
		set {
			_currentBlockInfo = value;
		}
	}

	public PlatformBlockBehaviour beforeTrunk = null;									// Trunk before the character jumps
	public PlatformBlockBehaviour currentTrunk = null;									// If the character is running on the trunk, trunk information
	public bool isInTrunk {
		get {
			// True only while the ground state is Trunk; this property does not read currentTrunk.
			return _groundState == CrossyControllerGroundState.Trunk;
		}
	}

	/// <summary>
	/// Up and Down move along z, and Right and Left move along x; any other direction yields
	/// Vector3.zero.
	/// </summary>
	public Vector3 GetMoveVector (CrossyDirectionController.SwipeDirection direction)
	{
		Vector3 result = Vector3.zero;
		switch (direction)
		{
		case CrossyDirectionController.SwipeDirection.Down:
			result = new Vector3(0f, 0f, -1f);
			break;
		case CrossyDirectionController.SwipeDirection.Up:
			result = new Vector3(0f, 0f, 1f);
			break;
		case CrossyDirectionController.SwipeDirection.Right:
			result = new Vector3(1f, 0f, 0f);
			break;
		case CrossyDirectionController.SwipeDirection.Left:
			result = new Vector3(-1f, 0f, 0f);
			break;
		}
		return result;
	}

    public BasicRow currentRow
    {
        get
        {
            // Looks up the terrain row at the current block's z, so currentBlockInfo must be set
            // before this is read.
            return TerrainGenerator.instance.RowInZ(currentBlockInfo.mBlock.z);
        }
    }
}
