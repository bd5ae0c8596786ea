/*
 * Purchase feedback window reached through a static instance set in Awake. ShowWindow opens it in
 * the processing state with no continue button. OnItemPurchased or OnFailedPurchase then switches
 * to the success or failure panel and reveals the continue button, and HideWindow closes it.
 */
using UnityEngine;

public class IAPBoughtWindowCOntroller : MonoBehaviour
{
    public static IAPBoughtWindowCOntroller instance;

    public GameObject window;
    public GameObject processingData;
    public GameObject succesfullData;
    public GameObject failedData;
    public GameObject continueButton;

    private void Awake()
    {
        instance = this;
    }

    public void ShowWindow()
    {
        window.SetActive(true);
        succesfullData.SetActive(false);
        failedData.SetActive(false);
        processingData.SetActive(true);
        continueButton.SetActive(false);
    }

    public void OnItemPurchased()
    {
        succesfullData.SetActive(true);
        failedData.SetActive(false);
        processingData.SetActive(false);
        continueButton.SetActive(true);
    }

    public void OnFailedPurchase()
    {
        succesfullData.SetActive(false);
        failedData.SetActive(true);
        processingData.SetActive(false);
        continueButton.SetActive(true);
    }

    public void HideWindow()
    {
        window.SetActive(false);
    }
}
