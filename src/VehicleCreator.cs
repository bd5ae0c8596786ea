/*
 * Drives the traffic along one terrain row. A row of any climate except futuristic gets pooled
 * wagons: two placed at start, then one more every 1.5 to 3.5 seconds from the row end that
 * matches row.direction. Futuristic rows instead turn the row's train to face its direction and
 * run TrainRoutine, which sweeps the train across and restarts itself after each pass. The frozen
 * flag, toggled by Frezee and UnFrezee, pauses both the spawn timer and the train's movement. vel
 * is drawn once in Start and passed to every wagon.
 */
using UnityEngine;
using System.Collections;

public class VehicleCreator : MonoBehaviour {
	public RowCubeInfo row;

	public bool frozen;

	public float vel;

	public float createTimer;
	public float createInterval;

	/// <summary>
	/// Chance per wagon of carrying leprechauns: Random.value below 0.008, about 8 wagons in 1000.
	/// </summary>
	private float leprachonValue = 0.008f;

	public GameObject wagonPrefab;
	public GameObject train;

	void Start () {
		// Drawn once per row; futuristic rows overwrite it with 20 for the train.
		vel = Random.Range (2f, 4.5f);

		if (row.climaType != TerrainsManager.climaTypes.futuristic) {
			// The first spawn comes 1 to 3 seconds after start; later intervals use 1.5 to 3.5
			// seconds.
			createInterval = Random.Range (1f, 3f);
			CreateSomeWagons ();
		} else {
			if ( row.direction == 1 ) {
				// Direction 1 travels toward +x and gets a 180-degree yaw; any other value travels
				// toward -x with no yaw.
				train.transform.eulerAngles = new Vector3 ( 0, 180.0f, 0 );
			} else {
				train.transform.eulerAngles = new Vector3 ( 0, 0, 0 );
			}

			vel = 20;
			StartCoroutine ("TrainRoutine");
		}

		frozen = false;

	}

	private void CreateSomeWagons(){
		GameObject initialWagon = CreateStartWagon ();
		GameObject initialWagon2 = CreateStartWagon ();

		// Integer Random.Range excludes its maximum, so the offsets are 1 to 4 and 7 to 8 units.
		// Multiplying by direction pushes each wagon forward along its travel, and the two ranges
		// never coincide.
		initialWagon.transform.position += new Vector3 ((Random.Range (1, 5) * row.direction), 0f, 0f);

		initialWagon2.transform.position += new Vector3 ((Random.Range (7, 9) * row.direction), 0f, 0f);
	}

	void Update () {

		if ( frozen ) {

			return;

		}

		if (row.climaType != TerrainsManager.climaTypes.futuristic) {
			// frozen has already returned above, so time spent frozen does not count toward the
			// next wagon.
			createTimer += Time.deltaTime;

			if (createTimer > createInterval) {

				createTimer = 0;

				createInterval = Random.Range (1.5f, 3.5f);

				CreateWagon ();

			}

		}

	}

	public void Frezee(){

		frozen = true;

	}

	public void UnFrezee(){

		frozen = false;

	}

	public void CreateWagon(){

		int leprechaunIndex = 31;

		// A pooled wagon can keep state from an earlier use, so every decoration is switched off
		// and hasCharacter cleared before new ones are chosen.
		PoolItem wagon = PoolManager.Spawn ("Wagon");

		wagon.GetComponent<TerrainElement> ().SetClima (row.climaType);
		wagon.GetComponent<WagonBehaviour> ().lepreChauns.SetActive (false);

		wagon.GetComponent<WagonBehaviour> ().hasCharacter = false;
		wagon.GetComponent<WagonBehaviour> ().magdalena1.SetActive (false);
		wagon.GetComponent<WagonBehaviour> ().magdalena2.SetActive (false);

		if (row.direction == 1) {

			// A new wagon appears one unit up, either 4 units before the first cube (direction 1)
			// or 4 units past the last cube at maxRowLength - 1. This way it drives in from
			// outside the row.
			wagon.transform.position = row.rowCubesList [0].gameObject.transform.position + Vector3.up - Vector3.right * 4f;
			wagon.GetComponent<WagonBehaviour> ().SetValues (row.direction, vel);

		} else {
			wagon.transform.position = row.rowCubesList [TerrainBuilder.instance.maxRowLength - 1].gameObject.transform.position + Vector3.up + Vector3.right * 4f;
			wagon.GetComponent<WagonBehaviour> ().SetValues (row.direction, vel);
		}

		// Infierno rows always get SetHalloween and skip SetNormal below. Other rows can get
		// leprechauns, in day weather only here; otherwise candy rows get one of two magdalena
		// objects at even odds. SetNormal then follows.
		if (row.climaType == TerrainsManager.climaTypes.infierno) {

			wagon.GetComponent<WagonBehaviour> ().SetHalloween ();

		} else {

			if (Random.value < leprachonValue && WeatherController.instance.weatherType == WeatherController.weatherTypes.day ) {
				if (!MarketController.instance.items [leprechaunIndex].unlocked) {
					// The hint shows only while item 31 is still locked; the leprechauns appear
					// either way.
					UnlockHelperManager.instance.SetUnlockMessage (wagon.transform, "Catch me!");
				}

				wagon.GetComponent<WagonBehaviour> ().hasCharacter = true;
				wagon.GetComponent<WagonBehaviour> ().lepreChauns.SetActive (true);

			} else {

				if (row.climaType == TerrainsManager.climaTypes.candy) {

					if (Random.value > 0.5f) {

						wagon.GetComponent<WagonBehaviour> ().magdalena1.SetActive (true);

					} else {

						wagon.GetComponent<WagonBehaviour> ().magdalena2.SetActive (true);

					}

				}

			}

		}

		if (row.climaType != TerrainsManager.climaTypes.infierno) {

			wagon.GetComponent<WagonBehaviour> ().SetNormal ();

		}

	}

	public IEnumerator TrainRoutine(){
		if (row.direction == 1) {
			// Each pass starts off one side of the row: x -5 for direction 1, x 12 otherwise.
			train.transform.position = new Vector3 (-5, train.transform.position.y, train.transform.position.z);
		} else {
			train.transform.position = new Vector3 (12, train.transform.position.y, train.transform.position.z);
		}

		// A random gap comes before each pass. The particle on the parent's second child and the
		// rail sound then announce the train 1.2 seconds ahead.
		yield return new WaitForSeconds ( Random.Range (0.1f, 12.0f) );

		train.transform.parent.GetChild (1).GetComponent<ParticleSystem> ().Play ();
		AudioManager.instance.PlayClip ("Effects", "electricRail");

		yield return new WaitForSeconds ( 1.2f );

		AudioManager.instance.PlayClip ("ambient", "train");
		train.transform.GetChild (0).GetComponent<ParticleSystem> ().Play ();

		bool reachedTarget = false;

		// Frozen frames still yield but do not move the train. Example: at vel 20, going from x -5
		// past x 30 takes about 35 / 20 = 1.75 seconds.
		while (!reachedTarget) {

			if (!frozen) {

				if (row.direction == 1) {

					train.transform.position += Vector3.right * vel * Time.deltaTime;

					if (train.transform.position.x > 30) {

						reachedTarget = true;

					}

				} else {

					train.transform.position -= Vector3.right * vel * Time.deltaTime;

					if (train.transform.position.x < -30) {

						reachedTarget = true;

					}

				}

			}

			yield return null;

		}

		train.transform.GetChild (0).GetComponent<ParticleSystem> ().Stop ();

		// Starting the coroutine by name lets StopCoroutine("TrainRoutine") end the loop; each
		// pass begins again from the fixed start position.
		StartCoroutine( "TrainRoutine" );

	}

	/// <summary>
	/// Sets a wagon up like CreateWagon, with three differences: it sits on the row's end cube with
	/// no 4-unit offset, and leprechauns get no weather test. The GameObject is returned so that
	/// CreateSomeWagons can shift it.
	/// </summary>
	public GameObject CreateStartWagon(){

		PoolItem wagon = PoolManager.Spawn ("Wagon");
		int leprechaunIndex = 31;

		wagon.GetComponent<WagonBehaviour> ().lepreChauns.SetActive(false);
		wagon.GetComponent<WagonBehaviour> ().hasCharacter = false;
		wagon.GetComponent<WagonBehaviour> ().magdalena1.SetActive (false);
		wagon.GetComponent<WagonBehaviour> ().magdalena2.SetActive (false);

		wagon.GetComponent<TerrainElement> ().SetClima (row.climaType);

		if (row.direction == 1) {

			wagon.transform.position = row.rowCubesList [0].gameObject.transform.position + Vector3.up;
			wagon.GetComponent<WagonBehaviour> ().SetValues (row.direction, vel);

		} else {
			wagon.transform.position = row.rowCubesList [TerrainBuilder.instance.maxRowLength - 1].gameObject.transform.position + Vector3.up;
			wagon.GetComponent<WagonBehaviour> ().SetValues (row.direction, vel);
		}

		if (row.climaType == TerrainsManager.climaTypes.infierno) {

			wagon.GetComponent<WagonBehaviour> ().SetHalloween ();

		} else {

			if (Random.value < leprachonValue ) {

				if (!MarketController.instance.items [leprechaunIndex].unlocked) {

					UnlockHelperManager.instance.SetUnlockMessage (wagon.transform, "Catch me!");

				}

				wagon.GetComponent<WagonBehaviour> ().hasCharacter = true;
				wagon.GetComponent<WagonBehaviour> ().lepreChauns.SetActive (true);

			} else {

				if (row.climaType == TerrainsManager.climaTypes.candy) {

					if (Random.value > 0.5f) {

						wagon.GetComponent<WagonBehaviour> ().magdalena1.SetActive (true);

					} else {

						wagon.GetComponent<WagonBehaviour> ().magdalena2.SetActive (true);

					}

				}

			}

		}

		if (row.climaType != TerrainsManager.climaTypes.infierno) {

			wagon.GetComponent<WagonBehaviour> ().SetNormal ();

		}

		return wagon.gameObject;

	}

}
