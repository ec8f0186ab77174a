/*
 * Runs the ball-picker screen. On each enable it clears the old highlight, reads the stored
 * selected ball, hides the lock overlay on every unlocked ball and highlights the stored one.
 * Click reacts to the ball's state. A locked ball shows either the video button or the purchase
 * button, and an unlocked ball is saved as the new selection. The selectedid field is shared by
 * these methods: it holds the last ball clicked, even a locked one, so UnlockBall and PayDiamonds
 * act on that ball.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallList : MonoBehaviour
{
    public Sprite selected;
    public Sprite normal;
    public GameObject[] balls;
    public GameObject videoBtn;
    public GameObject purchaseBtn;
    public GameObject selectedBtn;
    public Text priceText;

    private int selectedid;
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened picker.
    /// </summary>
    public static BallList instance;

    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        priceText.text = RemoteVariables.BallPrice.ToString();
    }
    private void OnEnable()
    {        
        // Clears the highlight left by the last click before the stored selection is reloaded,
        // because that click may have been a locked ball. On the first enable selectedid is 0.
        balls[selectedid].GetComponent<Image>().sprite = normal;
        selectedid = CoreData.GetSelectedBall();
        videoBtn.SetActive(false);
        purchaseBtn.SetActive(false);
        selectedBtn.SetActive(true);
        for (int i = 0; i < balls.Length; ++i)
        {
            if (CoreData.IsOpenBall(i))
            {
                // Every unlocked ball needs a child named "Lock", because Find returns null when
                // there is none.
                balls[i].transform.Find("Lock").gameObject.SetActive(false);
                if (selectedid == i)
                    balls[i].GetComponent<Image>().sprite = selected;
            }
        }
    }

    public void Close()
    {
        SoundManager.instance.PlayGameButton();
        HomeManager.instance.ShowHome();
        gameObject.SetActive(false);
    }

    public void Click(int id)
    {
        SoundManager.instance.PlaySelect();
        // The previous highlight is always cleared, whether or not the new ball can be chosen.
        balls[selectedid].GetComponent<Image>().sprite = normal;
        balls[id].GetComponent<Image>().sprite = selected;
        if (!CoreData.IsOpenBall(id))
        {
            selectedBtn.SetActive(false);
            // A ball with a child named "Video" unlocks through an ad; any other locked ball
            // unlocks through a diamond purchase.
            if (balls[id].transform.Find("Video") != null)
            {
                videoBtn.SetActive(true);
                purchaseBtn.SetActive(false);
            }
            else
            {
                videoBtn.SetActive(false);
                purchaseBtn.SetActive(true);
            }
        }
        else if (selectedid != id)
        {
            selectedBtn.SetActive(true);
            videoBtn.SetActive(false);
            purchaseBtn.SetActive(false);
            // Only an unlocked ball that differs from the current one is saved as the selection.
            CoreData.SetSelectedBall(id);
        }
        else
        {
            // Clicking the already-selected unlocked ball again closes the screen.
            Close();
        }
        selectedid = id;
    }

    public void UnlockBall()
    {        
        // Unlocks the last clicked ball. It does not make that ball the saved selection, and
        // selectedBtn stays hidden.
        balls[selectedid].transform.Find("Lock").gameObject.SetActive(false);
        CoreData.SetOpenBall(selectedid);
        videoBtn.SetActive(false);
        purchaseBtn.SetActive(false);
    }

    public void PayDiamonds()
    {
        if (CoreData.instance.GetDiamonds() >= RemoteVariables.BallPrice)
        {
            // The price is subtracted by passing a negative amount to the top bar.
            TopBar.instance.UpdateDiamond(-RemoteVariables.BallPrice);
            UnlockBall();
        }
        else
        {
            Util.ShowMessage(LocalizationManager.instance.GetLocalizedValue("NOT_ENOUGH_DIAMONDS"));
        }
    }

    public void PlayVideo()
    {
        SoundManager.instance.PlayGameButton();
        AdsManager.instance.ShowRewardAds(VIDEOREWARD.UNLOCKBALL, null);
    }
}
