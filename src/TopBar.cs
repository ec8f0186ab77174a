/*
 * Shows the diamond balance and the score at the top of the screen. UpdateDiamond saves a change
 * at once and plays a sound and a +N/-N label; after 0.4 s it hands the change to Update, which
 * rolls the shown number toward the new value a few units per frame. updateAmount, updateSign and
 * updateAmountFrame are the rolling state shared by PlayTextEffect and Update, and the label text
 * itself holds the number shown. The score is written to two stacked labels.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TopBar : MonoBehaviour {

    public Text diamiondText;
    public GameObject diamondContainer;
    public Text scoreTextWhite;
    public Text scoreTextBlack;
    public static TopBar instance;
    int updateAmount = 0;
    int updateAmountFrame = 0;
    int updateSign = 1;
    public Text diamondPlusText;
    public Animation diamondPlusAnim;
    public Animation scorePlusAnim;
    public Animation highScoreAnim;
    void Awake()
    {
        instance = this;

    }
	// Use this for initialization
	void Start () {
        // The label starts at the saved balance and from then on holds its own running value,
        // which Update parses back.
        diamiondText.text = CoreData.instance.GetDiamonds().ToString();
	}
	
	// Update is called once per frame
	void Update () {
        // updateAmount is the remaining magnitude; for example, 10 left with a step of 4 shows +4,
        // +4 and then the last 2, ending at 0.
        if(updateAmount > 0) {
            if(updateAmount - updateAmountFrame > 0)
            {
                updateAmount -= updateAmountFrame;
            }
            else
            {
                // The final step shrinks to what is left, so the count lands exactly.
                updateAmountFrame = updateAmount;
                updateAmount = 0;
            }
            diamiondText.text = (int.Parse(diamiondText.text) + updateSign * updateAmountFrame).ToString();
        }
	}
    public void UpdateDiamond(int change)
    {
        // Gains above 1 play the coin sound, a gain of exactly 1 is silent, and zero or a loss
        // plays the buy sound.
        if(change > 0)
        {
            if(change > 1)
            {
                SoundManager.instance.PlayCoins();
            }
        }
        else
        {
            SoundManager.instance.PlayBuy();
        }
        // The saved balance changes at once; only the shown count waits for the text effect.
        CoreData.instance.SetDiamonds(change);
        StartCoroutine(PlayTextEffect(change));
    }
    IEnumerator PlayTextEffect(int amount)
    {
        string updateString;
        if (amount > 0)
        {
            updateString = "+" + amount;
        }
        else
        {
            updateString = "-" + Mathf.Abs(amount);
        }
        diamondPlusText.text = updateString;
        if (diamondPlusText.transform.gameObject.activeSelf)
        {
            diamondPlusAnim.Play();
        }
        else
        {
            diamondPlusAnim.Play();
            diamondPlusText.transform.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(0.4f);
        diamondPlusText.transform.gameObject.SetActive(false);
        // What is still rolling from an earlier change is netted with this one.
        amount += updateSign * updateAmount;
        updateAmount = 0;
        // Example: 6 still rolling up plus a new -10 nets to -4, so the sign becomes -1 and 4 is
        // left to roll down.
        if(amount < 0)
        {
            updateSign = -1;
        }
        else
        {
            updateSign = 1;
        }
        updateAmount += updateSign * amount;
        // The step is deltaTime times the remainder, truncated, times 4. For example, 500 at a
        // deltaTime of 0.016 gives 32 per frame, while small amounts truncate to 0 and fall back
        // to 1.
        updateAmountFrame = (int)(Time.deltaTime * updateAmount) * 4;
        if (updateAmountFrame == 0) updateAmountFrame = 1;
    }
    public void UpdateScore(int score)
    {
        scoreTextWhite.text = score.ToString();
        scoreTextBlack.text = score.ToString();
        scorePlusAnim.Play();
    }    
    public void ToggleDiamond()
    {
        diamondContainer.SetActive(!diamondContainer.activeSelf);
    }    
    public void ToggleScore(bool enable)
    {
        // The black text's parent is the score panel, shown and hidden as a whole.
        scoreTextBlack.transform.parent.gameObject.SetActive(enable);
    }
	public void GamePrepare()
	{
        ToggleScore(true);
        // Syncs both score labels to the controller's score when a round is prepared.
        scoreTextWhite.text = GameController.controller.score.ToString();
        scoreTextBlack.text = GameController.controller.score.ToString();
	}
}
