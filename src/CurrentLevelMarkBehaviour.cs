/*
 * A Unity component whose Start and per-frame Update hooks are both empty.
 */
using UnityEngine;

public class CurrentLevelMarkBehaviour : MonoBehaviour {
    void Start() {

    }

    void Update() {

    }
}
