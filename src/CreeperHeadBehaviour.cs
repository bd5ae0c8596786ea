/*
 * A Unity component with an empty Start hook and an empty public initializer.
 */
using UnityEngine;
using DG.Tweening;

public class CreeperHeadBehaviour : MonoBehaviour {

    void Start() {
    }

    public void Initialize() {
       
    }
}
