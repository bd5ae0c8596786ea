/*
 * Init jumps the attached Animation's default clip to a random normalized time, so copies play out
 * of step.
 */
using UnityEngine;
using DG.Tweening;


public class CrowdViewerBehaviour : MonoBehaviour {

    public void Init() {

        // Objects without an Animation component are left untouched.
        if (GetComponent<Animation>()) {
            GetComponent<Animation>()[GetComponent<Animation>().clip.name].normalizedTime = Random.value;
        }

    }

}
