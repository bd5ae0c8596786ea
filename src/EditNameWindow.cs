/*
 * Popup for editing the player's online name. Opening it plays a sound, punches the window's
 * scale, fades in the backdrop and fills the field with the current name. A check then runs every
 * frame and hides the confirm button while the text starts with "guest". Confirming stores the
 * text in SettingsController and sends it to OnlineManager, and OnNameChanged closes the popup and
 * starts online play. CheckName opens the popup on its own while the current name still starts
 * with "guest".
 */
using UnityEngine;
using System.Collections;
using DG.Tweening; 
using UnityEngine.UI;
using System;

public class EditNameWindow : MonoBehaviour {

    public Image background;
    public GameObject window;
    public static EditNameWindow instance;
    public  InputField playerNameInput;
    public GameObject confirmButton;
    void Awake()
    {
        instance = this; 
    }

    public void OnShowWindow ()
    {

        
        AudioManager.instance.PlayClip ("hud", "openPopUp"); 
        window.SetActive(true);

        // Passing true completes any running tween first, so the new punch starts from the settled
        // scale.
        window.transform.DOKill (true);
        window.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f,5, 2).SetEase(Ease.InBounce);
        // The alpha is zeroed before the crossfade so that every opening fades from fully
        // transparent up to 0.8.
        background.GetComponent<CanvasRenderer>().SetAlpha(0);
        background.CrossFadeAlpha(0.8F, 0.3F, true);
        playerNameInput.text = OnlineManager.instance.yourPlayer.name;

        // The coroutine is started by name so that OnHideWindow can stop it with the same string.
        this.StartCoroutine("Checking");
    }

    public IEnumerator Checking()
    {
        while (true)
        {          
        // The check is case-sensitive: "Guest1" keeps the button visible and "guest1" hides it.
        if (playerNameInput.text.StartsWith("guest"))
        {
            confirmButton.SetActive(false);
        }
        else
        {
            confirmButton.SetActive(true);
        }

            yield return null;
        }
    }

    public void OnHideWindow ()
    {
        StopCoroutine("Checking");
        AudioManager.instance.PlayClip("hud", "closePopUp"); 
        window.transform.DOKill(true);
        window.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 5, 2).SetEase(Ease.OutBounce); 
        background.CrossFadeAlpha(0, 0.3F, true);
        // Deactivation waits 0.2 seconds so that the closing punch and the fade stay visible.
        Invoke("DisableWindow", 0.2F);
    } 
    public void DisableWindow ()
    {
        window.SetActive(false);
    }

    public bool CheckName ()
    {
        // A false result means the name still starts with "guest" and the popup has just been
        // opened.
        if (OnlineManager.instance.yourPlayer.name.StartsWith ("guest") ) {
            OnShowWindow ();
            return false;
        }
        return true;
    }


    public void OnClickUpdateName ()
    {
        AudioManager.instance.PlayClip ("hud", "tap");
        SettingsController.instance.newName = playerNameInput.text;
        OnlineManager.instance.SetNameForOnline (playerNameInput.text);
    }

    public void OnNameChanged ()
    {
        OnHideWindow ();
        OnlineWindow.instance.StartOnline ();
    }

}
