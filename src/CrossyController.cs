using UnityEngine;
using System.Collections;

/// <summary>
/// The player. Hops one cube a move on TerrainBuilder.cubeList[file].rowCubesList[x], rides the logs of
/// water rows, and dies under wagons, in water and in holes.
/// </summary>
public class CrossyController : MonoBehaviour {

	public enum CrossyControllerState { None, Moving, Falling, Dead }
	public enum CrossyControllerGroundState { None, Trunk }

	public static CrossyController instance;

	public Transform mTrans;
	public CubeObjectInfo _currentBlockInfo;
	public CrossyControllerState mState;
	public CrossyControllerGroundState _groundState;
	public TrunkPartBehaviour currentTrunkPart;

	public GameObject currentCharacter;
	public AnimationCurve jumpCurve;

	public int startFile = 5;
	public float baseHeight = 0.5f;
	public float moveVelocity = 6;
	public float rotateVelocity = 12;

	public int forwardDistance;
	public int maxForwardDistance;

	public bool onCatapult;
	public bool canswipe = true;
	public bool scaring;
	public bool sideArrowActive;

	public CrossyDirectionController.SwipeDirection lastLookDirection;

	int cameraSteps;
	object shownSkin;

	/// <summary>
	/// Unlike a zombie, the player leaves its cube free, so a zombie can step onto it and catch it.
	/// </summary>
	public CubeObjectInfo currentBlockInfo
	{
		get
		{
			return _currentBlockInfo;
		}
		set
		{
			_currentBlockInfo = value;
		}
	}

	public bool isInTrunk
	{
		get
		{
			return _groundState == CrossyControllerGroundState.Trunk;
		}
	}

	void Awake () {
		instance = this;
		mTrans = transform;
	}

	void Update () {
		object skin = MarketController.instance.selectedType == SpritesType.Normal ? (object)MarketController.instance.selectedItem : MarketController.instance.selectedEditedItem;
		if (skin != shownSkin)
			SetCharacter (skin);

		// One camera step per new farthest row, however it was reached; a catapult moves the camera itself.
		while (cameraSteps < maxForwardDistance) {
			cameraSteps++;
			if (!onCatapult)
				CameraController.instance.UpdateCameraPosition ();
			MissionsManager.instance.OnUpdateDistance ();
		}
	}

	/// <summary>
	/// The model of the selected skin; an edited skin wears its material and size.
	/// </summary>
	public void SetCharacter (object skin) {
		shownSkin = skin;
		if (currentCharacter != null)
			Destroy (currentCharacter);

		currentCharacter = Instantiate (MarketController.instance.selectedItem.characterPrefab);
		currentCharacter.transform.SetParent (mTrans, false);
		currentCharacter.transform.localPosition = Vector3.zero;
		currentCharacter.transform.localRotation = Quaternion.identity;

		SkinEditedInfo edited = skin as SkinEditedInfo;
		if (edited != null) {
			foreach (Renderer r in currentCharacter.GetComponentsInChildren<Renderer> ())
				r.material = edited.unlockMaterial;
			currentCharacter.transform.localScale = new Vector3 (edited.width, edited.height, edited.width);
		}
		jumpCurve = currentCharacter.GetComponent<CharacterInformation> ().jumpCurve;
	}

	/// <summary>
	/// Puts the player on the middle cube of startFile, facing forward, at distance 0.
	/// </summary>
	public void ResetPlayer () {
		StopPlayer ();
		mState = CrossyControllerState.None;
		forwardDistance = 0;
		maxForwardDistance = 0;
		cameraSteps = 0;
		onCatapult = false;
		canswipe = true;
		scaring = false;
		if (sideArrowActive)
			HUDController.instance.ShowSideArrow (false);
		sideArrowActive = false;

		currentBlockInfo = TerrainBuilder.instance.cubeList [startFile].rowCubesList [TerrainBuilder.instance.maxRowLength / 2];
		mTrans.position = new Vector3 (currentBlockInfo.transform.position.x, baseHeight, currentBlockInfo.transform.position.z);
		mTrans.rotation = Quaternion.identity;
		mTrans.localScale = Vector3.one;
		lastLookDirection = CrossyDirectionController.SwipeDirection.Up;
	}

	/// <summary>
	/// Ends any hop or fall and leaves the log, so the player is not carried or pooled with it.
	/// </summary>
	public void StopPlayer () {
		StopAllCoroutines ();
		mTrans.parent = null;
		currentTrunkPart = null;
		_groundState = CrossyControllerGroundState.None;
	}

	public void MoveCharacterRoutine (CrossyDirectionController.SwipeDirection direction) {
		if (GameController.instance.canMove && canswipe && !onCatapult && mState == CrossyControllerState.None && direction != CrossyDirectionController.SwipeDirection.None)
			StartCoroutine ("MoveCharacter", direction);
	}

	public IEnumerator MoveCharacter (CrossyDirectionController.SwipeDirection direction) {
		mState = CrossyControllerState.Moving;
		FaceNewDirection (direction);

		int side = direction == CrossyDirectionController.SwipeDirection.Left ? -1 : (direction == CrossyDirectionController.SwipeDirection.Right ? 1 : 0);
		TrunkBehaviour lastTrunk = isInTrunk ? currentTrunkPart.parentBehaviour : null;
		TrunkPartBehaviour nextPart = null;
		CubeObjectInfo nextCube = null;

		// A side step along a log moves to the next part of the same log.
		if (lastTrunk != null && side != 0 && lastTrunk.CanMoveInsideTrunk (side)) {
			nextPart = currentTrunkPart;
		} else {
			int posX = currentBlockInfo.rowIndexInList;
			int posZ = currentBlockInfo.fileIndexInList;
			UpdateNextPos (direction, ref posZ, ref posX);

			if (posZ < 0 || posZ >= TerrainBuilder.instance.maxFiles || posX < 0 || posX >= TerrainBuilder.instance.maxRowLength) {
				mState = CrossyControllerState.None;
				yield break;
			}
			nextCube = TerrainBuilder.instance.cubeList [posZ].rowCubesList [posX];

			// Trees block, unless an active Jake stomps them; a catapult is stepped on.
			bool catapult = nextCube.obstacle != null && nextCube.obstacle.GetComponent<CatapultController> ();
			if (nextCube.hasObstacle && !catapult && nextCube.cubeType != TerrainBuilder.cubeTypes.water) {
				JakeComponent jake = currentCharacter.GetComponent<JakeComponent> ();
				if (jake == null || !jake.activated) {
					OnBlocked (nextCube);
					mState = CrossyControllerState.None;
					yield break;
				}
				jake.AplastarObstaculo ();
			}
			if (nextCube.cubeType == TerrainBuilder.cubeTypes.water)
				nextPart = GetTrunkPartOver (nextCube);
		}

		mTrans.parent = null;
		currentTrunkPart = nextPart;
		_groundState = nextPart != null ? CrossyControllerGroundState.Trunk : CrossyControllerGroundState.None;
		// Set before the hop: a stomp or a blast reads the cube the player is flying to.
		if (nextCube != null)
			currentBlockInfo = nextCube;

		AudioManager.instance.PlayClip ("Characters", "jump");
		yield return StartCoroutine ("MoveRoutine");

		// A wagon, a blast or a fall ended the hop.
		if (mState != CrossyControllerState.Moving)
			yield break;

		if (isInTrunk) {
			if (currentTrunkPart.exploded || !currentTrunkPart.parentBehaviour.gameObject.activeSelf) {
				StartCoroutine ("FallWater");
				yield break;
			}
			mTrans.parent = currentTrunkPart.parentBehaviour.transform;
			currentTrunkPart.parentBehaviour.AnimateTrunk ();
			AudioManager.instance.PlayClip ("Characters", "fallInTrunk");
			if (currentTrunkPart.parentBehaviour != lastTrunk)
				MissionsManager.instance.OnJumpToNewPlatform ();
		} else if (currentBlockInfo.cubeType == TerrainBuilder.cubeTypes.water || currentBlockInfo.cubeType == TerrainBuilder.cubeTypes.lava) {
			StartCoroutine ("FallWater");
			yield break;
		} else if (currentBlockInfo.cubeType == TerrainBuilder.cubeTypes.hole) {
			StartCoroutine ("FallHole");
			yield break;
		}

		// Score rises only on reaching a new farthest row.
		if (direction == CrossyDirectionController.SwipeDirection.Up) {
			if (maxForwardDistance == forwardDistance) {
				forwardDistance++;
				UnlockCharacterController.instance.CheckDistanceUnlocks (forwardDistance);
				ScoreManager.instance.UpdateDistance (forwardDistance);
				maxForwardDistance = forwardDistance;
			} else {
				forwardDistance++;
			}
		} else if (direction == CrossyDirectionController.SwipeDirection.Down) {
			forwardDistance--;
		}

		if (sideArrowActive && side != 0) {
			sideArrowActive = false;
			HUDController.instance.ShowSideArrow (false);
		}
		mState = CrossyControllerState.None;
	}

	/// <summary>
	/// The hop: a straight line to the cube (or to the log part, which keeps moving), lifted by jumpCurve.
	/// </summary>
	public IEnumerator MoveRoutine () {
		Vector3 initPosition = mTrans.position;
		float lerpTime = 1 / moveVelocity;
		float timer = 0;

		// A catapult under the cube takes over the flight.
		while (timer < lerpTime && mState == CrossyControllerState.Moving && !onCatapult) {
			timer += Time.deltaTime;
			float t = Mathf.Clamp01 (timer / lerpTime);
			Vector3 target = isInTrunk ? currentTrunkPart.transform.position : currentBlockInfo.transform.position;
			Vector3 lerpPosition = Vector3.Lerp (initPosition, target, t);
			lerpPosition.y = baseHeight + jumpCurve.Evaluate (t);
			mTrans.position = lerpPosition;
			yield return null;
		}
	}

	/// <summary>
	/// The log part over a water cube, or null when the cube is open water.
	/// </summary>
	TrunkPartBehaviour GetTrunkPartOver (CubeObjectInfo cube) {
		TrunkCreator creator = TerrainBuilder.instance.cubeList [cube.fileIndexInList].tc;
		if (creator == null)
			return null;

		foreach (TrunkBehaviour trunk in creator.trunksActive) {
			Vector3 partPosition = trunk.GetFinishPosition (cube);
			if (partPosition != Vector3.zero && Mathf.Abs (partPosition.x - cube.transform.position.x) <= 0.5f)
				return trunk.GetNearestPart (partPosition);
		}
		return null;
	}

	/// <summary>
	/// A tree ahead may get the shinigami's apples, and shows the side arrow hint once.
	/// </summary>
	void OnBlocked (CubeObjectInfo cube) {
		if (cube.obstacle != null)
			ShinigamiController.instance.OnAvailableTree (cube.obstacle);

		if (lastLookDirection == CrossyDirectionController.SwipeDirection.Up && !sideArrowActive) {
			sideArrowActive = true;
			HUDController.instance.ShowSideArrow (true);
		}
	}

	public void FaceNewDirection (CrossyDirectionController.SwipeDirection newDirection) {
		lastLookDirection = newDirection;
		StopCoroutine ("RotateToFaceDirection");
		StartCoroutine ("RotateToFaceDirection", newDirection);
	}

	public IEnumerator RotateToFaceDirection (CrossyDirectionController.SwipeDirection newDirection) {
		int x = 0, z = 0;
		UpdateNextPos (newDirection, ref z, ref x);
		Quaternion initRotation = mTrans.rotation;
		Quaternion targetRotation = Quaternion.LookRotation (new Vector3 (x, 0, z));
		float timer = 0;

		while (timer * rotateVelocity < 1) {
			timer += Time.deltaTime;
			mTrans.rotation = Quaternion.Lerp (initRotation, targetRotation, timer * rotateVelocity);
			yield return null;
		}
	}

	/// <summary>
	/// x is the cube in the row, z the row (file): Up is +1 file, Right is +1 x.
	/// </summary>
	public void UpdateNextPos (CrossyDirectionController.SwipeDirection direction, ref int posZ, ref int posX) {
		switch (direction) {
		case CrossyDirectionController.SwipeDirection.Up:
			posZ += 1;
			break;
		case CrossyDirectionController.SwipeDirection.Down:
			posZ -= 1;
			break;
		case CrossyDirectionController.SwipeDirection.Right:
			posX += 1;
			break;
		case CrossyDirectionController.SwipeDirection.Left:
			posX -= 1;
			break;
		}
	}

	void OnTriggerEnter (Collider col) {
		if (col.tag != "vehicle" || onCatapult || scaring || mState == CrossyControllerState.Dead || GameController.instance.gState != GameController.GameState.Playing)
			return;

		// The wagon carrying the leprechaun gives his skin to the one it runs over.
		WagonBehaviour wagon = col.GetComponent<WagonBehaviour> ();
		if (wagon != null && wagon.hasCharacter)
			UnlockCharacterController.instance.CheckUnlockLeprechaun ();

		AudioManager.instance.PlayClip ("Characters", "hit");
		GameController.instance.OnLost (DieType.Vehicle);
		mTrans.localScale = new Vector3 (1, 0.2f, 1);
	}

	public IEnumerator FallWater () {
		if (!StartFall ())
			yield break;

		mTrans.parent = null;
		currentTrunkPart = null;
		_groundState = CrossyControllerGroundState.None;

		PoolManager.Spawn (TerrainsManager.instance.GetWaterEffectName (), mTrans.position);
		AudioManager.instance.PlayClip ("Effects", TerrainsManager.instance.GetWaterEffectClipName ());
		yield return StartCoroutine (Sink (1));
		GameController.instance.OnLost (DieType.Water);
	}

	public IEnumerator FallHole () {
		if (!StartFall ())
			yield break;

		AudioManager.instance.PlayClip ("Characters", "fall");
		yield return StartCoroutine (Sink (3));
		GameController.instance.OnLost (DieType.Hole);
	}

	bool StartFall () {
		if (mState == CrossyControllerState.Falling || mState == CrossyControllerState.Dead)
			return false;
		mState = CrossyControllerState.Falling;
		return true;
	}

	IEnumerator Sink (float depth) {
		float startY = mTrans.position.y;
		float timer = 0;

		while (timer < 0.5f) {
			timer += Time.deltaTime;
			Vector3 position = mTrans.position;
			position.y = Mathf.Lerp (startY, baseHeight - depth, timer / 0.5f);
			mTrans.position = position;
			yield return null;
		}
	}
}
