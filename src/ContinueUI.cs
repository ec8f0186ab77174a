/*
 * Shows a continue offer after the player loses. OnEnable restarts a five-second countdown
 * coroutine, kept in ie, and sets the prompt text from the gap between the best score and the
 * current score. The countdown waits until no ad is playing, then turns two dial parts across the
 * two halves of the time and calls Cancel at zero. Cancel stops the countdown, resets the replay
 * count, shows the game-over panel, hides this panel and requests an interstitial. The continue
 * button shows a rewarded ad and stops the countdown, so the offer does not expire while the ad
 * plays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ContinueUI : MonoBehaviour
{
    public Button continueButton;
    public Button cancelButton;
    public Text countDownText;
    public IEnumerator ie;
    public Text continueText;
    public GameObject[] countDownParts;
    // Use this for initialization
    void Start()
    {
        
        cancelButton.onClick.AddListener(() =>
        {
            Cancel();
        });

        continueButton.onClick.AddListener(()=>
        {
            AdsManager.instance.ShowRewardAds(VIDEOREWARD.CONTINUE, null);
            if (ie != null)
                StopCoroutine(ie);
        });
    }

    void OnEnable()
    {
        // Stops any countdown left from an earlier enable before a new one starts.
        if (ie != null)
            StopCoroutine(ie);
        ie = CountDown(5);
        StartCoroutine(ie);

        int bestScore = CoreData.GetBestScore(null);
        if (bestScore > GameController.controller.score)
        {
            // For example, a best score of 120 and a score of 95 put 25 in place of {0}.
            int need = bestScore - GameController.controller.score;
            continueText.text = LocalizationManager.instance.GetLocalizedValue("NEED_MORE_SCORE").Replace("{0}", "<size=42><color='#00E031'> " + need + " </color></size>");
        }
        else
        {
            continueText.text = LocalizationManager.instance.GetLocalizedValue("CONTINUE_TEXT");
        }
    }  

    IEnumerator CountDown(float time)
    {
        // The clock does not start while a Unity ad is on screen.
        while (UnityEngine.Advertisements.Advertisement.isShowing)
            yield return null;
        float total = time;
        countDownParts[0].SetActive(true);
        countDownParts[1].SetActive(true);
        countDownParts[2].SetActive(true);
        countDownParts[3].SetActive(false);
        do
        {
            // Runs from 0 at the start toward 1. With a total of 5, time 5 gives 0 and time 2
            // gives 0.6.
            float percent = 1 - time / total;
            if (percent <= 0.5f)
            {
                Quaternion tmp = countDownParts[2].transform.localRotation;
                // In the first half the angle falls from 180 toward 0. Percent 0.2 gives (1 - 0.2
                // - 0.5) * 360 = 108 degrees.
                tmp.eulerAngles = new Vector3(0, 0, (1 - percent - 0.5f) * 360);
                countDownParts[2].transform.localRotation = tmp;
            }
            else
            {
                countDownParts[3].SetActive(true);
                Quaternion tmp = countDownParts[3].transform.localRotation;
                // In the second half the angle turns negative. Percent 0.6 gives -36 degrees and
                // 0.8 gives -108.
                tmp.eulerAngles = new Vector3(0, 0, ( - percent + 0.5f) * 360);
                countDownParts[3].transform.localRotation = tmp;
            }
            // Shows 5, 4, 3, 2, 1 in turn, because the number is written before the decrement.
            countDownText.text = time.ToString();
            --time;
            yield return new WaitForSeconds(1);
            // After the fifth one-second wait time is 0. "0" is shown for one frame, then Cancel
            // stops this coroutine and hides the panel.
            if (time == 0)
            {
                countDownText.text = "0";
                yield return null;
                Cancel();
            }
        } while (time >= 0);
    }
    public void Cancel()
    {
        if(ie != null)
            StopCoroutine(ie);
        // Resets the replay count to zero when the offer is declined or runs out.
        GameController.controller.replayCount = 0;
        UIController.ui.gameover.SetActive(true);
        gameObject.SetActive(false);
        AdsManager.instance.RequestInterstitialVideo();
    }
}
