using UnityEngine;

/// <summary>
/// The players of an online match: the player, and the opponent's figure that the server's messages move
/// over the player's own terrain.
/// </summary>
public class PlayersManager : MonoBehaviour
{
    public static PlayersManager instance;

    public CrossyController player;
    public CrossyController opponent;

    private int startZ;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The opponent appears on the player's start cube.
    /// </summary>
    public void OnStartMatch()
    {
        startZ = player.currentBlockInfo.z;
        opponent.gameObject.SetActive(true);
        // Waking the opponent's figure took the singleton, which stays the player's.
        CrossyController.instance = player;
        opponent.StopAllCoroutines();
        opponent.currentBlockInfo = player.currentBlockInfo;
        opponent.mTrans.position = opponent.currentBlockInfo.playerPosition;
    }

    /// <summary>
    /// row counts from the start row, column is the cube in the row; the figure hops there like the player.
    /// </summary>
    public void MoveOpponent(int row, int column)
    {
        opponent.currentBlockInfo = NearestCube(startZ + row, column);
        opponent.StopCoroutine("MoveRoutine");
        opponent.mState = CrossyController.CrossyControllerState.Moving;
        opponent.StartCoroutine("MoveRoutine");
    }

    /// <summary>
    /// A row not built yet, or already recycled, gives the nearest row there is.
    /// </summary>
    CubeObjectInfo NearestCube(int z, int column)
    {
        RowCubeInfo nearest = null;
        foreach (RowCubeInfo row in TerrainBuilder.instance.cubeList)
        {
            if (nearest == null || Mathf.Abs(row.rowCubesList[0].z - z) < Mathf.Abs(nearest.rowCubesList[0].z - z))
                nearest = row;
        }
        return nearest.rowCubesList[Mathf.Clamp(column, 0, nearest.rowCubesList.Count - 1)];
    }
}
