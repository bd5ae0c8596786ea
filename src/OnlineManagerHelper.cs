/*
 * Accumulates scaled game time in chTime every frame from Start, so pausing with a timeScale of 0
 * stops it.
 */
using UnityEngine;
using System.Collections;

public class OnlineManagerHelper : MonoBehaviour {

	[Range(0f,30f)]
	public float chTime;
	public static OnlineManagerHelper instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		StartCoroutine ("MyTime");
	}

	public IEnumerator MyTime(){
		while(true){
			chTime += Time.deltaTime;
			yield return null;
		}
	}
}
