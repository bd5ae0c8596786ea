/*
 * Runs a pooled grid enemy that spawns on a free grass cube in the two highest-index files of the
 * terrain and chases the CrossyController's transform one cube at a time. Initialize picks the
 * cube and calls Init, which places the zombie and starts ZombieBehaviourRoutine. That loop
 * chooses a direction every 0.1–0.8 seconds, tests it with CheckWalkable and asks
 * MoveCharacterRoutine to start MoveCharacter, which claims the next cube and runs MoveRoutine to
 * slide there. The isFree flag on CubeObjectInfo is the shared occupancy state: the
 * currentBlockInfo setter releases the old cube and claims the new one, and CheckWalkable refuses
 * cubes that are not free. A trigger with a "vehicle" tag stops every coroutine, squashes the
 * model and returns it to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieBehaviour : MonoBehaviour {

	/// <summary>
	/// None means idle and able to start a step, and Moving is set for the length of MoveCharacter;
	/// Other is not assigned in this class.
	/// </summary>
	public enum CreeperState{None, Moving, Other}

	public Transform mTrans;
	public CubeObjectInfo _currentBlockInfo;

	public CreeperState cState;

	/// <summary>
	/// World position the current step ends at; RotateToFaceDirection, MoveCharacter and, while on
	/// a trunk, each frame of MoveRoutine overwrite it.
	/// </summary>
	public Vector3 stepFinishPosition;
	/// <summary>
	/// Every position this class writes has its y forced to this value.
	/// </summary>
	public float baseHeight = 0.5f;
	public float stepDistance = 1;
	/// <summary>
	/// A step lasts 1/moveVelocity seconds, so the default 5 gives 0.2 s.
	/// </summary>
	public float moveVelocity = 5;
	public float rotateVelocity = 8;
	public float minDistance = 0.1f;

	public float explodeStartTime;
	public bool _exploding;
	public SkinnedMeshRenderer skRenderer;

	/// <summary>
	/// Setting releases the previous cube and claims the new one; the value must not be null, since
	/// isFree is written on it straight away.
	/// </summary>
	public CubeObjectInfo currentBlockInfo
	{
		get
		{
			return _currentBlockInfo;
		}
		set
		{
			if(_currentBlockInfo != null)
				_currentBlockInfo.isFree = true;

			_currentBlockInfo = value;
			_currentBlockInfo.isFree = false;
		}
	}

	/// <summary>
	/// Setting true starts the scale and colour tweens; setting false does not stop them.
	/// </summary>
	public bool exploding
	{
		get
		{
			return _exploding;
		}
		set
		{
			_exploding = value;
			if(_exploding)
			{
				GetComponent<TweenScale>().enabled = true;
				GetComponent<TweenColor>().enabled = true;
			}
		}
	}

	public CrossyDirectionController.SwipeDirection movingDirection = CrossyDirectionController.SwipeDirection.None;

	public bool rotating = false;
	public CrossyDirectionController.SwipeDirection lastLookDirection = CrossyDirectionController.SwipeDirection.None;

	/// <summary>
	/// Trunk while riding a trunk over water, None otherwise; read through isInTrunk.
	/// </summary>
	public CrossyController.CrossyControllerGroundState _groundState;

	public CrossyDirectionController.SwipeDirection wishDirection;
	/// <summary>
	/// Reset to None in Initialize; the side-step fallback prefers the perpendicular side equal to
	/// this value.
	/// </summary>
	public CrossyDirectionController.SwipeDirection lastDirection;

	public bool isInTrunk
	{
		get
		{
			if(_groundState == CrossyController.CrossyControllerGroundState.Trunk)
				return true;
			else
				return false;
		}
	}

	public Transform target;

	public TrunkPartBehaviour currentTrunkPart;

	/// <summary>
	/// Prepares a recycled instance for reuse, so every field a previous life may have changed is
	/// reset here before a spawn cube is chosen.
	/// </summary>
	public void Initialize()
	{
		GetComponent<Collider>().enabled = true;

		exploding = false;

		mTrans = transform;
		cState = CreeperState.None;
		// Undoes the flattened scale left by AplastarZombie.
		transform.localScale = Vector3.one;

		wishDirection = CrossyDirectionController.SwipeDirection.None;
		lastDirection = CrossyDirectionController.SwipeDirection.None;
		_groundState = CrossyController.CrossyControllerGroundState.None;

		// Candidates come only from files maxFiles-1 and maxFiles-2, filtered to free grass
		// without an obstacle.
		List<CubeObjectInfo> availableCubes = new List<CubeObjectInfo>();
		availableCubes.AddRange(TerrainBuilder.instance.cubeList[TerrainBuilder.instance.maxFiles - 1].rowCubesList.FindAll(c => c.cubeType == TerrainBuilder.cubeTypes.grass && !c.hasObstacle && c.isFree));
		availableCubes.AddRange(TerrainBuilder.instance.cubeList[TerrainBuilder.instance.maxFiles - 2].rowCubesList.FindAll(c => c.cubeType == TerrainBuilder.cubeTypes.grass && !c.hasObstacle && c.isFree));

		// No free grass cube without an obstacle in the last two files, so the instance goes back
		// to the pool and no behaviour coroutine starts.
		if(availableCubes.Count == 0)
		{
			GetComponent<PoolItem>().Recycle();
			return;
		}

		// The integer overload of Random.Range excludes the upper bound, so with 3 candidates it
		// picks index 0, 1 or 2.
		CubeObjectInfo selectedCube = availableCubes[Random.Range(0, availableCubes.Count)];
		target = CrossyController.instance.transform;
		Init(selectedCube);
	}



	/// <summary>
	/// mTrans must already be assigned, as Initialize does, before this runs; claiming the cube
	/// through the setter marks it taken for other zombies.
	/// </summary>
	public void Init(CubeObjectInfo selCube)
	{
		Vector3 pos = selCube.transform.position;
		pos.y = baseHeight;
		mTrans.position = pos;

		currentBlockInfo = selCube;

		// Started by name so the whole loop can be halted together with the other coroutines on a
		// vehicle hit.
		StartCoroutine("ZombieBehaviourRoutine");
	}

	/// <summary>
	/// Requests made mid-step are dropped, not queued. MoveCharacter sets cState to Moving before
	/// its first yield, and StartCoroutine runs it that far at once, so a second call in the same
	/// frame is refused too.
	/// </summary>
	public void MoveCharacterRoutine(CrossyDirectionController.SwipeDirection direction)
	{
		if(GameController.instance.canMove && cState == CreeperState.None)
		{
			StartCoroutine("MoveCharacter", direction);
		}
	}

	public IEnumerator ZombieBehaviourRoutine()
	{
		while(true)
		{
			float thinkTime = Random.Range(0.1f, 0.8f);
			yield return new WaitForSeconds(thinkTime);

			// The x difference wins over z: a targetDir of (2, 0, -5) gives Right even though the
			// z gap is larger; if both are zero, wishDirection keeps its previous value.
			Vector3 targetDir = target.position - transform.position;


			bool foundWay = false;


			if(targetDir.x > 0) //right
			{
				wishDirection = CrossyDirectionController.SwipeDirection.Right;
			}
			else if(targetDir.x < 0) //left
			{
				wishDirection = CrossyDirectionController.SwipeDirection.Left;
			}
			else if(targetDir.z > 0) //up
			{
				wishDirection = CrossyDirectionController.SwipeDirection.Up;
			}
			else if(targetDir.z < 0) //down
			{
				wishDirection = CrossyDirectionController.SwipeDirection.Down;
			}

			
			//check wanted side
			bool wantedDirectionWalkable = CheckWalkable(wishDirection);
			if(wantedDirectionWalkable)
			{
				MoveCharacterRoutine(wishDirection);
			}
			else
			{

				//if it can, yay
				//if not, go for one of the two diff options
				//if wanted is horizontal, ver options = up and down
				//if wanted is vertical, ver options = right and left
				
				if(wishDirection == CrossyDirectionController.SwipeDirection.Left || wishDirection == CrossyDirectionController.SwipeDirection.Right)
				{
					foundWay = false;
					CrossyDirectionController.SwipeDirection checkDirection = CrossyDirectionController.SwipeDirection.Up;
					if(CheckWalkable(checkDirection) && lastDirection == checkDirection)
					{
						MoveCharacterRoutine(checkDirection);
						foundWay = true;
					}
					else
					{
						checkDirection = CrossyDirectionController.SwipeDirection.Down;
						if(CheckWalkable(checkDirection) && lastDirection == checkDirection)
						{
							MoveCharacterRoutine(checkDirection);
							foundWay = true;
						}
					}

					if(!foundWay)
					{
						// ok lets get random with our hearts
						if(Random.value > 0.5f)
						{
							checkDirection = CrossyDirectionController.SwipeDirection.Up;
							if(CheckWalkable(checkDirection))
							{
								MoveCharacterRoutine(checkDirection);
							}
						}
						else
						{
							checkDirection = CrossyDirectionController.SwipeDirection.Down;
							if(CheckWalkable(checkDirection))
							{
								MoveCharacterRoutine(checkDirection);
							}
						}
					}
				}
				else if(wishDirection == CrossyDirectionController.SwipeDirection.Up || wishDirection == CrossyDirectionController.SwipeDirection.Down)
				{
					foundWay = false;
					CrossyDirectionController.SwipeDirection checkDirection = CrossyDirectionController.SwipeDirection.Left;
					if(CheckWalkable(checkDirection) && lastDirection == checkDirection)
					{
						MoveCharacterRoutine(checkDirection);
						foundWay = true;
					}
					else
					{
						checkDirection = CrossyDirectionController.SwipeDirection.Right;
						if(CheckWalkable(checkDirection) && lastDirection == checkDirection)
						{
							MoveCharacterRoutine(checkDirection);
							foundWay = true;
						}
					}
					if(!foundWay)
					{
						if(Random.value > 0.5f)
						{
							checkDirection = CrossyDirectionController.SwipeDirection.Right;
							if(CheckWalkable(checkDirection))
							{
								MoveCharacterRoutine(checkDirection);
							}
						}
						else
						{
							checkDirection = CrossyDirectionController.SwipeDirection.Left;
							if(CheckWalkable(checkDirection))
							{
								MoveCharacterRoutine(checkDirection);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the cube at file z and row position x, or null outside the grid; note isInsideLimits
	/// takes z first.
	/// </summary>
	public CubeObjectInfo CheckCubeAvailability(int x, int z)
	{
		if(isInsideLimits(z, x))
		{
			return TerrainBuilder.instance.cubeList[z].rowCubesList[x];
		}
		return null;
	}

	/// <summary>
	/// rowIndexInList is the x column and fileIndexInList the z file, so Up checks file+1; None
	/// checks the current cube itself, which this zombie holds as taken, so it returns false.
	/// </summary>
	public bool CheckWalkable(CrossyDirectionController.SwipeDirection direction)
	{
		int posX = currentBlockInfo.rowIndexInList;
		int posZ = currentBlockInfo.fileIndexInList;

		if(direction == CrossyDirectionController.SwipeDirection.Down)
		{
			posZ -=1;
		}
		else if(direction == CrossyDirectionController.SwipeDirection.Up)
		{
			posZ +=1;
		}
		else if(direction == CrossyDirectionController.SwipeDirection.Right)
		{
			posX +=1;
		}
		else if(direction == CrossyDirectionController.SwipeDirection.Left)
		{
			posX -=1;
		}

		return CheckWalkable(posZ, posX, direction);
	}

	public void FaceNewDirection(CrossyDirectionController.SwipeDirection newDirection)
	{
		StartCoroutine("RotateToFaceDirection", newDirection);
	}

	/// <summary>
	/// The turn is a Lerp from the starting rotation to face the unit move vector.
	/// </summary>
	public IEnumerator RotateToFaceDirection(CrossyDirectionController.SwipeDirection newDirection)
	{
		if(rotating)
		{
		}

		lastLookDirection = newDirection;

		rotating = true;

		float rotTimer = 0;
		// Duration is 1/rotateVelocity while Moving (0.125 s at 8) and twice that otherwise; it is
		// recomputed every frame, so a state change mid-turn changes the progress fraction.
		float lerpRotateTime = 1/rotateVelocity;

		Quaternion initRotation = mTrans.rotation;
		Vector3 moveVector = GetMoveVector(newDirection);

		// Overwrites the step target with one cube ahead of the current position.
		stepFinishPosition = mTrans.position + moveVector;

		Vector3 mDirection = (stepFinishPosition - mTrans.position);

		while(rotTimer/lerpRotateTime < 1)
		{
			rotTimer += Time.deltaTime;
			
			lerpRotateTime = cState == CreeperState.Moving ? 1/rotateVelocity : (2/rotateVelocity);

			Quaternion nextRot = Quaternion.Lerp(initRotation, Quaternion.LookRotation(mDirection), rotTimer/lerpRotateTime);

			mTrans.rotation = nextRot;

			// Keeps only yaw so the model stays upright.
			mTrans.eulerAngles = new Vector3(0, mTrans.eulerAngles.y, 0);

			yield return null;
		}

		rotating = false;
	}
	
	/// <summary>
	/// Unit step on the XZ plane, matching the one-unit cube spacing this class assumes; None gives
	/// the zero vector.
	/// </summary>
	public Vector3 GetMoveVector(CrossyDirectionController.SwipeDirection direction)
	{
		Vector3 moveVector = Vector3.zero;
		switch(direction)
		{
		case CrossyDirectionController.SwipeDirection.Down:
			moveVector = new Vector3(0,0,-1);
			break;
		case CrossyDirectionController.SwipeDirection.Up:
			moveVector = new Vector3(0,0,1);
			break;
		case CrossyDirectionController.SwipeDirection.Right:
			moveVector = new Vector3(1, 0, 0);
			break;
		case CrossyDirectionController.SwipeDirection.Left:
			moveVector = new Vector3(-1, 0, 0);
			break;
		}

		return moveVector;
	}

	/// <summary>
	/// Same direction-to-index mapping as CheckWalkable(direction), applied to the caller's
	/// variables.
	/// </summary>
	public void UpdateNextPos(CrossyDirectionController.SwipeDirection direction, ref int posZ, ref int posX)
	{
		if(direction == CrossyDirectionController.SwipeDirection.Down)
		{
			posZ -=1;
		}
		else if(direction == CrossyDirectionController.SwipeDirection.Up)
		{
			posZ +=1;
		}
		else if(direction == CrossyDirectionController.SwipeDirection.Right)
		{
			posX +=1;
		}
		else if(direction == CrossyDirectionController.SwipeDirection.Left)
		{
			posX -=1;
		}
	}

	public IEnumerator MoveCharacter(CrossyDirectionController.SwipeDirection direction)
	{
		// Exits before cState is set, so the zombie stays able to move once the game starts.
		if(GameController.instance.gState == GameController.GameState.WaitingToStart)
			yield break;

		cState = CreeperState.Moving;



		// On a trunk the occupied cube is re-read from the trunk part, since the trunk carries the
		// zombie across cubes.
		if(isInTrunk)
		{
			currentBlockInfo = currentTrunkPart.currentCube;
		}

		int nextPosX = currentBlockInfo.rowIndexInList;
		int nextPosZ = currentBlockInfo.fileIndexInList;


		UpdateNextPos(direction, ref nextPosZ, ref nextPosX);

		bool isWalkable = CheckWalkable(nextPosZ, nextPosX, direction);

		if(isWalkable)
		{
			currentBlockInfo.isFree = true;
			transform.GetChild(0).GetComponent<Animation>().Play("Andar");

			movingDirection = direction;

			float beforeFile = currentBlockInfo.fileIndexInList;

			currentBlockInfo = TerrainBuilder.instance.cubeList[nextPosZ].rowCubesList[nextPosX];

			// A water cube with an obstacle holds a trunk; the zombie attaches to the nearest
			// trunk part when stepping vertically or when not already riding one.
			if(currentBlockInfo.cubeType == TerrainBuilder.cubeTypes.water && currentBlockInfo.hasObstacle)
			{
				if(direction == CrossyDirectionController.SwipeDirection.Up || direction == CrossyDirectionController.SwipeDirection.Down || !isInTrunk)
				{
					currentTrunkPart = currentBlockInfo.trunkPart.parentBehaviour.GetNearestPart(transform.position);
					_groundState = CrossyController.CrossyControllerGroundState.Trunk;
				}
			}
			else
			{
				_groundState = CrossyController.CrossyControllerGroundState.None;
			}

			stepFinishPosition = currentBlockInfo.transform.position;

			bool jumpObstacle = currentBlockInfo.hasObstacle ? true : false;
			
			// Waits until MoveRoutine has finished before the parent and animation are reset.
			yield return StartCoroutine("MoveRoutine");
		}

		// Parenting to the trunk's parent makes the zombie ride along; otherwise it is detached.
		if(isInTrunk)
		{
			mTrans.parent = currentTrunkPart.transform.parent;
			AudioManager.instance.PlayClip("Characters", "fallInTrunk");
		}
		else
		{
			mTrans.parent = null;
		}

		movingDirection = CrossyDirectionController.SwipeDirection.None;

		transform.GetChild(0).GetComponent<Animation>().Play("Idle", PlayMode.StopAll);
		// Speed 0 holds the Idle clip still instead of playing it.
		transform.GetChild(0).GetComponent<Animation>().GetComponent<Animation>()["Idle"].speed = 0;

		// Reopens MoveCharacterRoutine for the next step.
		cState = CreeperState.None;

		yield break;
	}

	/// <summary>
	/// At moveVelocity 5 the step takes 0.2 s, about 12 frames at 60 fps; on the last frame the
	/// fraction passes 1, and Vector3.Lerp clamps it, so the zombie lands exactly on the target.
	/// </summary>
	public IEnumerator MoveRoutine()
	{
		Vector3 initPosition = mTrans.position;
		float timer = 0;

		float lerpTime = 1/moveVelocity; 

		Vector3 lerpPosition = Vector3.zero;

		while(timer/lerpTime < 1)
		{
			timer += Time.deltaTime;

			// The trunk part keeps moving, so the target is re-read every frame.
			if(isInTrunk)
			{
				stepFinishPosition = currentTrunkPart.transform.position;
				stepFinishPosition.y = baseHeight;
			}

			lerpPosition = Vector3.Lerp(initPosition, stepFinishPosition, timer/lerpTime);
			lerpPosition.y = baseHeight;

			mTrans.position = lerpPosition;

			yield return null;
		}
	}

	/// <summary>
	/// z is bounded by maxFiles and x by maxRowLength, both from zero.
	/// </summary>
	public bool isInsideLimits(int z, int x)
	{
		return z >= 0 && z < TerrainBuilder.instance.maxFiles && x >= 0 && x < TerrainBuilder.instance.maxRowLength;
	}

	/// <summary>
	/// Outside the grid or an occupied cube gives false; otherwise water and hole give false, rail
	/// gives true, grass gives true only without an obstacle, and any other type gives false.
	/// </summary>
	public bool CheckWalkable(int posZ, int posX, CrossyDirectionController.SwipeDirection direction)
	{
		if(isInsideLimits(posZ, posX))
		{
			if(!TerrainBuilder.instance.cubeList[posZ].rowCubesList[posX].isFree)
				return false;

			CubeObjectInfo cube = TerrainBuilder.instance.cubeList[posZ].rowCubesList[posX];
			int side = direction == CrossyDirectionController.SwipeDirection.Left ? -1 : 1;

			if(cube.cubeType == TerrainBuilder.cubeTypes.water)
			{
				return false;
			}
			
			if(cube.cubeType == TerrainBuilder.cubeTypes.rail)
				return true;
			
			if(cube.cubeType == TerrainBuilder.cubeTypes.hole)
				return false;
			
			if(cube.cubeType == TerrainBuilder.cubeTypes.grass)
			{
				if(cube.hasObstacle)
					return false;

				return true;
			}
			
			return false;
		}
		
		return false;
	}

	/// <summary>
	/// StopAllCoroutines halts the think loop, any step and any turn; the cube is freed for others
	/// and the collider disabled so further hits cannot restart the squash.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "vehicle")
		{
			StopAllCoroutines();
			currentBlockInfo.isFree = true;
			GetComponent<Collider>().enabled = false;
			StartCoroutine("AplastarZombie");
		}
	}

	/// <summary>
	/// Reports the loss to GameController, then waits 0.2 s with nothing after it.
	/// </summary>
	public IEnumerator LostRoutine()
	{
		GameController.instance.OnLost();
		yield return new WaitForSeconds(0.2f);
	}
		
	/// <summary>
	/// Adds 1 to each of four achievements; each callback only logs whether the increment was
	/// posted.
	/// </summary>
	public void AddCrunchProgress()
	{
		// if the user is not logged in, do nothing
		if (!Social.localUser.authenticated) 
		{
			// don't do anything
			return;
		}	
		
		GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_1", 1, (bool success) => 
		    {      
			if(success) 
			{        
				Debug.Log("record posted correctly");          
			}        
			else {          
				Debug.Log("cant post the record");     
			}      
			return;
		}
		);

		GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_2", 1, (bool success) => 
		    {      
			if(success) 
			{        
				Debug.Log("record posted correctly");          
			}        
			else {          
				Debug.Log("cant post the record");     
			}      
			return;
		}
		);

		GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_3", 1, (bool success) => 
		    {      
			if(success) 
			{        
				Debug.Log("record posted correctly");          
			}        
			else {          
				Debug.Log("cant post the record");     
			}      
			return;
		}
		);

		GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_4", 1, (bool success) => 
		    {      
			if(success) 
			{        
				Debug.Log("record posted correctly");          
			}        
			else {          
				Debug.Log("cant post the record");     
			}      
			return;
		}
		);
	}
	
	/// <summary>
	/// Flattens y scale from 1 to 0.1 over 0.2 s (at timer 0.1 the scale is 0.55), then waits 4 s
	/// before returning the instance to the pool.
	/// </summary>
	public IEnumerator AplastarZombie()
	{
		float lerpTime = 0.2f;
		float timer = 0;	

		transform.GetChild(0).GetComponent<Animation>().Stop();

		// The sound plays only when the mesh is on screen.
		if(skRenderer.isVisible)
		{
			AudioManager.instance.PlayClip("Effects", "crunch");
		}

		AddCrunchProgress();

		while(timer/lerpTime < 1)
		{
			timer += Time.deltaTime;
			float scaleValue = Mathf.Lerp(1, 0.1f, timer/lerpTime);
			Vector3 lessScale = new Vector3(1, scaleValue, 1);

			transform.localScale = lessScale;

			yield return null;
		}
		
		yield return new WaitForSeconds(4);
		GetComponent<PoolItem>().Recycle();

		yield break;
	}
}
