/*
 * Runs the emoji bar and the two emoji bubbles, one for the local player and one for the opponent.
 * The bar slides between off-screen and on-screen and closes itself after three seconds. Each
 * bubble is placed every frame by UpdateEmoji, which follows its player in the viewport and pins
 * the bubble to the screen edge when the player is off-screen. Emojis are looked up by list
 * position. Id -1 stands for the dead marker, and a disconnected marker appears when the opponent
 * leaves. The enabled setting is stored in PlayerPrefs under "emojisEnabled".
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;

[System.Serializable]
public class Emoji
{
    public Sprite emojiSprite;
    public int id;
    public AudioClip[] sounds;
}

public class EmojisManager : MonoBehaviour
{

    public static EmojisManager instance;

    public GameObject emojisPanel; 
    public RectTransform emojisBar;
    public GameObject sentEmoji;
    public GameObject receivedEmoji;
    public Sprite deadSprite;
    public Sprite disconnectedSprite;
    public AnimationCurve appearEmoji;
    public AnimationCurve hideEmoji;

    /// <summary>
    /// True while the bar is slid in. Open runs only when this is false, and every Close cancels
    /// the timer, so at most one CloseDelayed call is pending.
    /// </summary>
    public bool opened;
    [SerializeField]public List<Emoji> emojis;

    public bool emojisEnabled;
    public Sprite enabledEmojisSprite;
    public Sprite disabledEmojisSprite;
    public Image emojisStateImage;

    // The follow coroutine of each bubble, stopped before the bubble gets a new one.
    Coroutine sentFollow, receivedFollow;

    private void Awake()
    {
        instance = this;

        // A missing key defaults to 1, so emojis start out enabled.
        emojisEnabled = PlayerPrefs.GetInt("emojisEnabled", 1) == 1 ? true : false;
        emojisStateImage.sprite = emojisEnabled ? enabledEmojisSprite : disabledEmojisSprite;

    }
     
    public void ShowBar()
    {
        emojisPanel.gameObject.SetActive(true);
        // Closing without the effect still tweens, over 0.01 seconds, to the hidden position at y
        // -950.
        Close(false);
    }

    public void HideBar()
    {
        emojisPanel.gameObject.SetActive(false); 

        Close(false);
    }


    public void OnClickBar()
    {
        if (!opened)
        {
            Open(true);
        }
        else
        {
            Close(true);
        }
    }

    void Close(bool withEffect)
    {
        // Cancelling here stops a timer left over from an earlier Open from closing the bar after
        // a later one.
        CancelInvoke("CloseDelayed");
        if (withEffect)
            emojisBar.DOAnchorPosY(-950f, 0.3f); 
        else
            emojisBar.DOAnchorPosY(-950f, 0.01f); 

        opened = false;
    }

    void Open(bool withEffect)
    {
        if (withEffect)
            emojisBar.DOAnchorPosY(-7, 0.3F);
        else
            emojisBar.DOAnchorPosY(-7, 0.01F);

        opened = true;

        // Auto-close timer. CloseDelayed rechecks opened in case a manual close already ran.
        Invoke("CloseDelayed", 3f); 
    }

    public void CloseDelayed()
    {
        if(opened)
        Close(true);
    }



    public IEnumerator UpdateEmoji(GameObject emoji, CrossyController player, bool isDead=false)
    {
        Transform emojiBackground = emoji.transform.Find("background").transform;
        // The loop is do-while, so the bubble gets positioned at least once. It keeps following
        // until it is deactivated, and that check runs after each yield.
        do
        {
            Vector3 playerPos = Vector3.zero; 
            if (player == PlayersManager.instance.player)
            {
                // A dead player is tracked at its block's playerPosition rather than at its
                // transform. The local player's state comes from yourPlayer and any other player's
                // from opponentPlayer.
                if (OnlineManager.instance.yourPlayer.died)
                {
                    {
                        playerPos = player.currentBlockInfo.playerPosition + Vector3.up;
                    }
                }
                else
                    playerPos = player.mTrans.position + Vector3.up;
            }
            else
            {
                if (OnlineManager.instance.opponentPlayer.died)
                    playerPos = player.currentBlockInfo.playerPosition + Vector3.up;
                else
                {
                    playerPos = player.mTrans.position + Vector3.up;
                }
            }
             
            // The height is clamped to between 1 and 10 world units before projection.
            playerPos.y = Mathf.Clamp(playerPos.y, 1f, 10f);

            Vector3 viewportPoint = Camera.main.WorldToViewportPoint(playerPos);

            // The inner 5% to 95% band of the viewport counts as on-screen.
            bool insideCamera = viewportPoint.y >= 0.05f && viewportPoint.y <= 0.95f && viewportPoint.x >= 0.05f && viewportPoint.x <= 0.95f; 

            if (insideCamera)
            {
                // Dead markers point down (-90) and are not shifted sideways.
                if (isDead)
                { 
                    emojiBackground.eulerAngles = new Vector3(0, 0, -90);
                }
                else
                    if (viewportPoint.x > 0.5f)
                    {
                        // The bubble moves 0.075 of the screen toward the centre and its
                        // background turns to face the player. For example, x 0.8 becomes 0.725
                        // with rotation 0, and x 0.3 becomes 0.375 with rotation 180.
                        viewportPoint.x -= 0.075f;
                        emojiBackground.eulerAngles = new Vector3(0, 0, 0);
                    }
                    else
                    {
                        emojiBackground.eulerAngles = new Vector3(0, 0, 180);
                        viewportPoint.x += 0.075f;
                    }
            }
            else
            { 
                // The vertical edges are tested first, so a corner gets the up or down rotation.
                if (viewportPoint.y < 0.05f)
                {
                    emojiBackground.eulerAngles = new Vector3(0, 0, -90);
                }
                else if (viewportPoint.y > 0.95f)
                {
                    emojiBackground.eulerAngles = new Vector3(0, 0, 90);
                }
                else
                    if (viewportPoint.x < 0.05f)
                {
                    emojiBackground.eulerAngles = new Vector3(0, 0, 180);
                }
                else if (viewportPoint.x > 0.95F)
                {
                    emojiBackground.eulerAngles = new Vector3(0, 0, 0);
                }

                // The bubble is pinned just inside the edge. For example, viewport (1.2, 0.5) gets
                // rotation 0 and x 0.935.
                viewportPoint.y = Mathf.Clamp(viewportPoint.y, 0.065f, 0.935f);
                viewportPoint.x = Mathf.Clamp(viewportPoint.x, 0.065f, 0.935f);
            }
            

            // The viewport point is projected through the HUD camera, so the bubble sits in 2D UI
            // space.
            emoji.transform.position = HUDController.instance.camera2D.ViewportToWorldPoint(viewportPoint);

            yield return null;
        } while (emoji.activeSelf);
    }



    public void ReceivedEmoji(int id)
    {

        // The setting blocks only regular emojis; the dead marker -1 is still shown.
        // An id past the list end returns here too, before the bubble or any sprite, sound or
        // follow coroutine is set.
        if ((!emojisEnabled && id>=0) || emojis.Count <= id)
        {
            return;
        }
        // A hide still pending for an earlier emoji would cut this one short.
        CancelInvoke("DisableReceivedEmoji");
        receivedEmoji.SetActive(true);

        receivedEmoji.transform.DOKill();
        receivedEmoji.transform.localScale = Vector3.zero;
        receivedEmoji.transform.DOScale(Vector3.one, 0.25f).SetEase(appearEmoji);


        if (id == -1)
        {
            // The dead marker plays no sound and schedules no hide, so it stays until
            // DisableReceivedEmoji runs.
            receivedEmoji.transform.Find("emoji").GetComponent<Image>().sprite = deadSprite;
        }
        else
        { 
            receivedEmoji.transform.Find("emoji").GetComponent<Image>().sprite = emojis[id].emojiSprite;
            // One of the emoji's clips is picked at random.
            AudioManager.instance.Play(emojis[id].sounds[UnityEngine.Random.Range(0, emojis[id].sounds.Length)], 1f);
        
            Invoke("DisableReceivedEmoji", 2.5f);

            // The shrink starts at 2.4 seconds and lasts 0.1, so it ends just as the 2.5-second
            // disable runs.
            receivedEmoji.transform.DOScale(Vector3.zero, 0.1f).SetEase(hideEmoji).SetDelay(2.4f);
        }

        // Stopping the old follow keeps two coroutines from moving the same bubble.
        if (receivedFollow != null) StopCoroutine(receivedFollow);
        receivedFollow = StartCoroutine(UpdateEmoji(receivedEmoji, PlayersManager.instance.opponent, id == -1));



    }

    public void OnClickSendEmoji(int id)
    {
        // This method does not check emojisEnabled, so sending works even when the setting is off.
        Close(true);

        sentEmoji.SetActive(true);
         
        sentEmoji.transform.Find("emoji").GetComponent<Image>().sprite = emojis[id].emojiSprite;
         
        sentEmoji.transform.DOKill();
        sentEmoji.transform.localScale = Vector3.zero;
        sentEmoji.transform.DOScale(Vector3.one, 0.25f).SetEase(appearEmoji);

        if (sentFollow != null) StopCoroutine(sentFollow);
        sentFollow = StartCoroutine(UpdateEmoji(sentEmoji, PlayersManager.instance.player, false));
       
        // The id goes out by socket. ReceivedEmoji reads an incoming id the same way, as a list
        // position, or -1 for the dead marker.
        OnlineManager.instance.SendEmojiBySocket(id);

        AudioManager.instance.Play(emojis[id].sounds[UnityEngine.Random.Range(0, emojis[id].sounds.Length)], 1f);

        sentEmoji.transform.DOScale(Vector3.zero, 0.1f).SetEase(hideEmoji).SetDelay(2.4f);
        // Cancelling first restarts the 2.5-second lifetime from this send.
        CancelInvoke("DisableSentEmoji");
        Invoke("DisableSentEmoji", 2.5f);
    }

    public void SendDeadEmoji()
    {
        // Hiding the bar also closes it without the effect, so it starts hidden next time ShowBar
        // runs.
        HideBar();

        if (sentFollow != null) StopCoroutine(sentFollow);
        // A hide still pending from an earlier emoji would otherwise remove the dead marker.
        CancelInvoke("DisableSentEmoji");

        sentEmoji.SetActive(true);

        sentEmoji.transform.DOKill();
        sentEmoji.transform.localScale = Vector3.zero;
        sentEmoji.transform.DOScale(Vector3.one, 0.25f).SetEase(appearEmoji);

        sentEmoji.transform.Find("emoji").GetComponent<Image>().sprite = deadSprite;

        sentFollow = StartCoroutine(UpdateEmoji(sentEmoji, PlayersManager.instance.player, true));

        OnlineManager.instance.SendEmojiBySocket(-1);
    }

    public void OnOpponentPlayerDead()
    {
        // Nothing is shown once opponentPlayer.died is already set.
        if (OnlineManager.instance.opponentPlayer.died)
            return;

        if (receivedFollow != null) StopCoroutine(receivedFollow);
        CancelInvoke("DisableReceivedEmoji");
        receivedEmoji.SetActive(true);
        receivedEmoji.transform.DOKill();
        receivedEmoji.transform.localScale = Vector3.zero;
        receivedEmoji.transform.DOScale(Vector3.one, 0.25f).SetEase(appearEmoji);
        // The disconnected sprite has no scheduled hide and follows with isDead true, so it points
        // down.
        receivedEmoji.transform.Find("emoji").GetComponent<Image>().sprite = disconnectedSprite;

        receivedFollow = StartCoroutine(UpdateEmoji(receivedEmoji, PlayersManager.instance.opponent, true));
    }

    public void DisableSentEmoji()
    {
        // Tweens are killed first so that a delayed shrink does not act on the bubble once it has
        // been disabled.
        sentEmoji.transform.DOKill();
        sentEmoji.SetActive(false);
    }
    public void DisableReceivedEmoji()
    {
        receivedEmoji.transform.DOKill();
        receivedEmoji.SetActive(false);
    }

    public void ChangeEmojisState()
    {
        // The stored value is 1 or 0, matching what Awake reads back.
        emojisEnabled = !emojisEnabled;
        emojisStateImage.sprite = emojisEnabled ? enabledEmojisSprite : disabledEmojisSprite;

        if (emojisEnabled)
            OnEnableEmojis();
        else
            OnDisableEmojis(); 
    }
     
    public void OnDisableEmojis()
    {
        PlayerPrefs.SetInt("emojisEnabled", 0);
    }

    public void OnEnableEmojis()
    {
        PlayerPrefs.SetInt("emojisEnabled", 1);
    }

}
