/*
 * Drives the expansion purchase window. Show widens a black backdrop, then reveals the buttons and
 * fills in the localized price from PurchaseController, and Hide reverses this. Both the OK path
 * and CheckForExpansionPurchased end by sending JumpToTitle to groupGlobal. saveDataScript is
 * cached in Awake from groupGlobal and supplies the purchased flag and the product id to buy, so
 * groupGlobal must be assigned before any press or purchase check.
 */
using System;
using System.Collections;
using UnityEngine;

public class GroupBuyExpansionControllerScript : MonoBehaviour
{
    public Transform groupGlobal;
    public GameObject blackBackground;
    public GameObject buttonOK;
    public GameObject buttonRestorePurchases;
    public GameObject spriteExpansion1;
    public GameObject textBuyTop;
    public GameObject textBuyBottom;
    public GameObject buttonBuyExpansion;
    public GameObject spritePadlock;
    public TextMesh textButtonBuyExpansion;
    private SaveDataScript saveDataScript;

    void Awake()
    {
        // Assertions to check for variables you need to set
        if (groupGlobal == null) {
            Debug.LogError("Need to set groupGlobal Object for GroupOptionsControllerScript");
        } else {
            // Cache components
            saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
        }
    }

    public IEnumerator Show() {
        blackBackground.SetActive(true);
        Vector3 scale = Vector3.one;
        float timer = 0;
        // timer grows by frame time and is clamped to exactly 1, so the last frame draws the
        // backdrop at its full eased width after about one second.
        while (timer < 1.0f) {
            timer += Time.deltaTime;
            if (timer >= 1.0f) {
                timer = 1.0f;
            }
            scale.x = GlobalScripts.EaseInOut(timer);
            blackBackground.transform.localScale = scale;
            yield return 0;
        }
        
        buttonOK.SetActive(true);
        buttonBuyExpansion.SetActive(true);
        spriteExpansion1.SetActive(true);
        textBuyTop.SetActive(true);
        textBuyBottom.SetActive(true);

        // With no initialized store there is no price to show, so the padlock sprite appears and
        // the button label keeps whatever text it had.
        if (PurchaseController.instance.IsInitialized()) {
            textButtonBuyExpansion.text = PurchaseController.instance.GetLocalizedPriceForProductId("expansion1");
            spritePadlock.SetActive(false);
        } else {
            spritePadlock.SetActive(true);
        }
    }

    public IEnumerator Hide() {
        buttonOK.SendMessage("Hide");
        buttonBuyExpansion.SendMessage("Hide");
        textBuyTop.SetActive(false);
        textBuyBottom.SetActive(false);
        spriteExpansion1.SetActive(false);
        Vector3 scale = Vector3.one;
        float timer = 1.0f;
        while (timer > 0) {
            // Shrinking at 1.5 times frame time closes the backdrop in about two thirds of a
            // second.
            timer -= Time.deltaTime * 1.5f;
            if (timer < 0.0f) {
                timer = 0.0f;
            }
            scale.x = GlobalScripts.EaseInOut(timer);
            blackBackground.transform.localScale = scale;
            yield return 0;
        }
        blackBackground.SetActive(false);
    }

    IEnumerator PressedOK() {
        // Waits one frame, then asks groupGlobal to return to the title, passing this object's
        // name.
        yield return null;
        groupGlobal.SendMessage("JumpToTitle", transform.name);
    }

    public void CheckForExpansionPurchased() {
        Debug.Log("CheckForExpansionPurchased");
        // If we're currently showing the buy window
        if (this.buttonOK.activeInHierarchy) {
            Debug.Log("CheckForExpansionPurchased-buttonOK is activeInHierarchy");
            if (saveDataScript.gameData.expansionPurchased) {
                Debug.Log("CheckForExpansionPurchased-expansion has been purchased");
                // Just automatically do 'ok'
                StartCoroutine(PressedOK());
            }
        }
    }

    void PressedBuyExpansion() {
        if (PurchaseController.instance.IsInitialized()) {
            PurchaseController.instance.BuyProductId(saveDataScript.globalData.GetCurrentExpansionProductId());
        } else {
            // The failure message goes to the object found by the scene name GroupGlobal, not
            // through the groupGlobal field.
            GameObject.Find("GroupGlobal").SendMessage("PurchaseFailed", Language.Get("UNABLE TO PURCHASE"));
        }
    }

    void PressedRestorePurchases() {
        PurchaseController.instance.RestorePurchases();
    }

    void Update()
    {

    }
}
