/*
 * While enabled, swaps flickSprite1 between two sprite names every half second, one full blink per
 * second, starting half a second after each enable.
 */
using UnityEngine;
using System.Collections;

public class ButtonsFlicker : MonoBehaviour {


    public UISprite flickSprite1;

    void OnEnable()
    {
        StartCoroutine("Flick");

    }

    public IEnumerator Flick()
    {

        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            flickSprite1.spriteName = "cc_boton_azul";
            yield return new WaitForSeconds(0.5f);
            flickSprite1.spriteName = "cc_boton";

        }

    }
}
