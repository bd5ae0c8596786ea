/*
 * A component whose Start and Update bodies are empty.
 */
using UnityEngine;

public class MountainConfiguration : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{

	}
}
