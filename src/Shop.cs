/*
 * Runs the diamond shop window. It fades its backdrop in when shown, starts a reward video or a
 * package purchase, and credits diamonds through TopBar. Credit amounts are read from each
 * package's Diamond label, so the number the player sees is the number granted. Closing hides the
 * window, fades the backdrop out, then restores the window and disables the shop for the next
 * opening.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Shop : MonoBehaviour {

	public InAppPurchaser iap;
    public Image bg;
    void OnEnable()
    {
        // Alpha is zeroed before CrossFadeAlpha so each opening fades in from invisible over 0.3
        // s.
        bg.canvasRenderer.SetAlpha(0);
        bg.CrossFadeAlpha(1, 0.3f, false);
    }
    public void ShowAds()
    {
        SoundManager.instance.PlayGameButton();
        AdsManager.instance.ShowRewardAds(VIDEOREWARD.GETDIAMOND, null);
    }
    public void ReceivedAds()
    {
        // The amount is parsed from the Package0 label text; a label that isn't a plain integer
        // makes int.Parse throw.
        int completedAmount = int.Parse(transform.Find("Window/Package0/Diamond").GetComponent<Text>().text);
        TopBar.instance.UpdateDiamond(completedAmount);
    }
    public void PurchasePackage(int id)
    {
        SoundManager.instance.PlayGameButton();
		iap.BuyDiamonds(id);
    }
	/// <summary>
	/// The package id picks the label path; for example, id 2 reads "Window/Package2/Diamond".
	/// </summary>
	public void CompletedPurchase(int id)
	{
		int completedAmount = int.Parse(transform.Find("Window/Package"+id+"/Diamond").GetComponent<Text>().text);
        TopBar.instance.UpdateDiamond(completedAmount);
        Util.ShowMessage(LocalizationManager.instance.GetLocalizedValue("PURCHASE_SUCCESS"), false);
	}
    public void Close()
    {
        SoundManager.instance.PlayGameButton();
        HomeManager.instance.musicEffect.SetActive(true);
        StartCoroutine(FadeOut());

    }
    /// <summary>
    /// The window is hidden first so only the backdrop fades during the 0.1 s; it is reactivated
    /// before the shop turns off, so the next OnEnable shows it again.
    /// </summary>
    IEnumerator FadeOut()
    {
        GameObject window = transform.Find("Window").gameObject;
        window.SetActive(false);
        bg.CrossFadeAlpha(0, 0.1f, false);
        yield return new WaitForSeconds(0.1f);
        window.SetActive(true);
        this.gameObject.SetActive(false);
    }
}
