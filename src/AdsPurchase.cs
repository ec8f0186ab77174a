/*
 * Runs the remove-ads popup. Its button starts the purchase through the home shop; on completion
 * the no-ads flag is stored, a message is shown and the popup hides.
 */
using UnityEngine;

public class AdsPurchase : MonoBehaviour
{
    public void PurchaseButton()
    {
        SoundManager.instance.PlayGameButton();

        HomeManager.instance.shop.iap.BuyRemoveAds();

    }
    public void Close()
    {
        SoundManager.instance.PlayGameButton(); 
        gameObject.SetActive(false);
    }

    public void CompletedPurchase()
    {
        Configuration.instance.AddNoAds();
        Util.ShowMessage(LocalizationManager.instance.GetLocalizedValue("PURCHASE_SUCCESS"), false);
        Close();
    }
}
