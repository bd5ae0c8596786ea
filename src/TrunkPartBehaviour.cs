using UnityEngine;

[System.Serializable]
public class TrunkPartBehaviour : MonoBehaviour {
    public CubeObjectInfo currentCube; // The CubeObjectInfo of the cube the trunk is currently inside
    public TrunkBehaviour parentBehaviour;
    public Transform posCenter;
    public int localIndex; // Index of this part in parent behaviours trunkParts list
    public int rowIndex;
    public bool exploded;
    public bool debugTrunk;
    void Update()
    {
        // update the character's current cube if he is on this part
        if(CrossyController.instance.currentTrunkPart == this && currentCube != null)
        {
            CrossyController.instance.currentBlockInfo = currentCube;
        }
        // check the same for all the creepers
        foreach (var creeper in CreeperManager.instance.currentCreepers)
        {
            if(creeper.currentTrunkPart == this && currentCube != null)
            {
                creeper.currentBlockInfo = currentCube;
            }
        }
        // just find the closest cube 
        CubeObjectInfo closestCube = null; 
        // Only cubes closer than 100 count. If none qualify, currentCube becomes null.
        float closestDistance = 100;
        foreach (var item in parentBehaviour.tCreator.row.rowCubesList)
        {
            if(Vector3.Distance(transform.position, item.transform.position) < closestDistance)
            {
                closestCube = item;
                closestDistance = Vector3.Distance(transform.position, item.transform.position);
            }
        }
        currentCube = closestCube; 
        if (parentBehaviour.dir > 0)
        {
            // check the lost of the game
            if (transform.position.x > TerrainBuilder.instance.maxRowLength + 0.3f)
            {
                if(CrossyController.instance.currentTrunkPart != null && CrossyController.instance.currentTrunkPart == this && GameController.instance.gState == GameController.GameState.Playing) // the player loses if he's here
                {
                    GameController.instance.OnLost(); 
                }
            }
            // check the creepers removal
            if (transform.position.x > TerrainBuilder.instance.maxRowLength+ 1)
            {
                foreach (var item in CreeperManager.instance.currentCreepers)
                {
                    if (item.currentTrunkPart!=null && item.currentTrunkPart == this)
                    {
                        item.RemoveCreeper();
                        // Only one creeper is removed per frame, and the rest of this Update is
                        // skipped.
                        return; 
                    }
                }
            }
        }
        else
        {
            // check the lost of the game
            if (transform.position.x < -0.3f)
            {
                if (CrossyController.instance.currentTrunkPart != null && CrossyController.instance.currentTrunkPart == this && GameController.instance.gState == GameController.GameState.Playing) // the player loses if he's here
                {
                    GameController.instance.OnLost();
                }
            }
            // check the creepers removal
            if (transform.position.x < -1)
            {
                foreach (var item in CreeperManager.instance.currentCreepers)
                {
                    if (item.currentTrunkPart != null && item.currentTrunkPart == this)
                    {
                        item.RemoveCreeper();
                        return;
                    }
                }
            }
        }
    }
    public void ExplodeTrunk()
    {
        // In other themes the part is only hidden and the log keeps moving. A futuristic car is
        // recycled and removed from the list.
        exploded = true; 
        if(parentBehaviour.tCreator.row.climaType != TerrainsManager.climaTypes.futuristic)
        transform.GetChild(0).GetComponent<Renderer>().enabled = false;
        else
        {
            parentBehaviour.BeforeRecycle(true); 
        }
    }
}
