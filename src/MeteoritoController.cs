/*
 * Spawns pooled meteorites by day in the infierno clima once the player passes block row 50 during
 * play. The timer advances only while all those conditions hold and resets after each spawn.
 */
using System;
using UnityEngine;

public class MeteoritoController : MonoBehaviour
{
	public float timer;
	public AnimationCurve meteoritosOverLifeTime;
	public float nextMeteoritoTime = 5;
	void Start()
	{
		float min = meteoritosOverLifeTime.Evaluate(0);
		// The first delay falls between the curve's value at row 0 and ten seconds more.
		nextMeteoritoTime = UnityEngine.Random.Range(min, min + 10);
	}

	void Update()
	{
		if (GameController.instance.gState == GameController.GameState.Playing && PlayersManager.instance.player.currentBlockInfo.z > 50)
		{
			if (WeatherController.instance.weatherType == WeatherController.weatherTypes.day && TerrainsManager.instance.currentClima == TerrainsManager.climaTypes.infierno)
			{
				timer += Time.deltaTime;

				if (timer > nextMeteoritoTime)
				{
					timer = 0;
					CreateMeteorito();
				}
			}
		}
	}

	public void CreateMeteorito()
	{
		PoolItem item = PoolManager.Spawn("meteorito");
		item.trans.GetChild(0).GetComponent<MeteoritoBehaviour>().InitMeteorito();

		// The next delay is the curve value at the player's row plus or minus 5, clamped to
		// 0..1000. For example, a value of 20 gives 15 to 25 seconds.
		float meanDelay = meteoritosOverLifeTime.Evaluate(PlayersManager.instance.player.currentBlockInfo.z);

		nextMeteoritoTime = UnityEngine.Random.Range(meanDelay - 5, meanDelay + 5);
		nextMeteoritoTime = Mathf.Clamp(nextMeteoritoTime, 0, 1000);
	}
}
