/*
 * Runs the theme picker as a horizontal carousel of ThemeItem cards. ThemeList lays the cards out
 * with the default theme first. Every frame it finds the card nearest the centre marker, eases the
 * panel onto it when not dragging, and scales and fades that card and its neighbours by distance.
 * Drag, flick, arrow and tap handlers all move minButtonNum and the panel. Each ThemeItem keeps
 * its lock and selection icons in step with CoreData, and selecting one first asks ThemeList to
 * clear the card whose id CoreData still holds as selected.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public enum THEME_STATUS
{
    LOCKED,
    CURRENT,
    OPENED
}
public class ThemeItem : MonoBehaviour
{
    public int id;
    public Text priceText;
    public THEME_STATUS status;
    public GameObject[] selectedIcons;
    public GameObject[] lockedIcons;
    public Text[] texts;
    public Image[] images;
    /// <summary>
    /// Saved state is replayed on load; the initial selection passes false so no sound plays.
    /// </summary>
    void Start()
    {
        if (CoreData.IsOpenTheme(id))
        {
            UnlockTheme();
            if (CoreData.GetSelectedTheme() == id)
            {
                SelectTheme(false);
            }
        }
        if (priceText != null)
        {
            // Every card with a price label shows the same remote ThemePrice.
            priceText.text = RemoteVariables.ThemePrice.ToString();
        }
    }
    public void SetColor(float alpha)
    {
        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i] != null)
            {
                texts[i].canvasRenderer.SetAlpha(alpha);
            }
        }
        for (int i = 0; i < images.Length; i++)
        {
            if (images[i] != null)
            {
                images[i].canvasRenderer.SetAlpha(alpha);
            }
        }
    }
    /// <summary>
    /// Locked cards ignore this. Tapping the selected theme closes the list and goes home; any
    /// other open theme becomes selected.
    /// </summary>
    public void Active()
    {
        if (status != THEME_STATUS.LOCKED)
        {
            if (CoreData.GetSelectedTheme() == id)
            {
                HomeManager.instance.ShowHome();
                HomeManager.instance.styleList.SetActive(false);
                SoundManager.instance.PlayGameButton();
            }
            else
            {
                SelectTheme();
            }
        }
    }
    public void UnlockTheme()
    {
        for (int i = 0; i < lockedIcons.Length; i++)
        {
            if (lockedIcons[i] != null)
            {
                lockedIcons[i].SetActive(false);
            }
        }
        // Also saves the theme as open, so calling it from Start writes again what was already
        // saved.
        CoreData.SetOpenTheme(id);
        status = THEME_STATUS.OPENED;
    }
    public void UnSelect()
    {
        for (int i = 0; i < selectedIcons.Length; i++)
        {
            if (selectedIcons[i] != null)
            {
                selectedIcons[i].SetActive(false);
            }
        }
    }
    public void SelectTheme(bool sound = true)
    {
        if (sound) SoundManager.instance.PlaySelect();
        // Must run before SetSelectedTheme below, because UnSelectTheme finds the old card by the
        // id still saved as selected.
        ThemeList.instance.UnSelectTheme();
        for (int i = 0; i < selectedIcons.Length; i++)
        {
            if (selectedIcons[i] != null)
            {
                selectedIcons[i].SetActive(true);
            }
        }
        CoreData.SetSelectedTheme(id);
    }
    public void PayDiamonds()
    {
        SoundManager.instance.PlayGameButton();
        // With enough diamonds, the theme is unlocked and selected in one step; TopBar takes the
        // price and saves the balance.
        if (CoreData.instance.GetDiamonds() >= RemoteVariables.ThemePrice)
        {
            TopBar.instance.UpdateDiamond(-RemoteVariables.ThemePrice);
            UnlockTheme();
            SelectTheme();
        }
        else
        {
            Util.ShowMessage(LocalizationManager.instance.GetLocalizedValue("NOT_ENOUGH_DIAMONDS"), false);
        }
    }
    public void PlayVideo()
    {
        SoundManager.instance.PlayGameButton();
        // Requests a reward video of kind UNLOCKTHEME with no transform attached.
        AdsManager.instance.ShowRewardAds(VIDEOREWARD.UNLOCKTHEME, null);
    }
}
public class ThemeList : MonoBehaviour
{
    public static ThemeList instance;
    public RectTransform panel; //drag the panel we will use lerp to
    public ScrollRect scrollRect;
    public List<ThemeItem> bttn; //drag all the buttons here
    public RectTransform center; //drag the center of the scrollview here
    /// <summary>
    /// Each card's world-space distance to the centre marker, refreshed in Update.
    /// </summary>
    public float[] distance;
    bool dragging = false;
    /// <summary>
    /// Spacing in anchored units, used as the panel offset per card: card n is centred when the
    /// panel sits at x = -n * bttnDistance.
    /// </summary>
    int bttnDistance; //distance between the buttons
    int minButtonNum;
    float clickSpeed = 0.4f;
    /// <summary>
    /// A value of -1 forces the first Update to style the cards even if the panel hasn't moved.
    /// </summary>
    float previousAnchored = -1;
    bool allowScroll = true;
    float startDragAnchored;
    float startDragTime;
    /// <summary>
    /// The same spacing measured in world space, to match distances taken from transform.position.
    /// </summary>
    float realDistance;
    void Awake()
    {
        // Example with four cards and DefaultTheme 2: card 2 sits at 0, then cards 0, 1 and 3 sit
        // at 260, 520 and 780, and the sort orders the list 2, 0, 1, 3 so that each index equals
        // its slot.
        bttn[RemoteVariables.DefaultTheme].transform.localPosition = Vector3.zero;
        bttn[RemoteVariables.DefaultTheme].transform.SetAsFirstSibling();
        int sum = 0;
        for (int i = 0; i < bttn.Count; i++)
        {
            if (i != RemoteVariables.DefaultTheme)
            {
                sum += 260;
                bttn[i].transform.localPosition = Vector3.right * sum;
            }
        }
        bttn.Sort((x, y) => x.transform.localPosition.x.CompareTo(y.transform.localPosition.x));
        distance = new float[bttn.Count]; //Create the array, length = amount of buttons
        // Reads the first two cards, so the list needs at least two.
        bttnDistance = (int)Mathf.Abs(bttn[1].GetComponent<RectTransform>().anchoredPosition.x - bttn[0].GetComponent<RectTransform>().anchoredPosition.x); //Calculation of the distance between the buttons
        realDistance = Mathf.Abs(bttn[1].transform.position.x - bttn[0].transform.position.x);
        instance = this;
    }
    /// <summary>
    /// Undoes the freeze that MapClicked sets when the centred card is tapped.
    /// </summary>
    void OnEnable()
    {
        allowScroll = true;
        scrollRect.enabled = true;
    }
    // Use this for initialization
    void Start()
    {
        // Centres the saved theme without animation; if no card matches, the panel stays where it
        // is.
        for (int i = 0; i < bttn.Count; i++)
        {
            if (bttn[i].id == CoreData.GetSelectedTheme())
            {
                SetSelectedItem(i);
                break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (allowScroll)
        {
            //Calculates the distance between the center and the buttons
            for (int i = 0; i < bttn.Count; i++)
            {
                distance[i] = Mathf.Abs(center.transform.position.x - bttn[i].transform.position.x);
            }

            float minDistance = Mathf.Min(distance); //Gets the shortest distance

            for (int i = 0; i < bttn.Count; i++)
            { //Loop through the array to determine which button it is
                // On an exact tie the later index wins, because the loop keeps overwriting
                // minButtonNum.
                if (minDistance == distance[i])
                {
                    minButtonNum = i; //min button number
                }
            }

            if (!dragging)
                LerpToBttn(minButtonNum * -bttnDistance); //Lerp to the levelpos

            // Only the centred card and its two neighbours are restyled, and only when the panel
            // has moved since the last restyle.
            if (previousAnchored != panel.anchoredPosition.x || previousAnchored == -1)
            {
                SetAttributes(minButtonNum, distance[minButtonNum]);
                if (minButtonNum > 0)
                {
                    SetAttributes(minButtonNum - 1, distance[minButtonNum - 1]);
                }
                if (minButtonNum < bttn.Count - 1)
                {
                    SetAttributes(minButtonNum + 1, distance[minButtonNum + 1]);
                }
                previousAnchored = panel.anchoredPosition.x;
            }
        }
    }
    void SetAttributes(int i, float diff)
    {
        // When realDistance is 0 the ratio can't be taken, so this call only remeasures it and
        // styling waits for a later move.
        if (realDistance > 0)
        {
            GameObject btn = bttn[i].gameObject;
            // spacings is the distance in card spacings. Example: half a spacing away gives scale
            // 1 - 0.5/3 ≈ 0.83 and alpha 0.5.
            float spacings = diff / realDistance;
            float shrink = spacings / 3;
            Vector3 v = new Vector3(1, 1, 1);
            v.x = 1 - shrink;
            v.y = v.x;
            btn.transform.localScale = v;
            // Alpha falls to 0 one full spacing away, where the scale is about 0.67.
            bttn[i].SetColor(1 - spacings);
        }
        else
        {
            realDistance = Mathf.Abs(bttn[1].transform.position.x - bttn[0].transform.position.x);
        }
    }
    void LerpToBttn(int position)
    {
        if (allowScroll)
        {
            // Moves the panel by a fraction 10 * deltaTime of the remaining gap each frame, about
            // a sixth at 60 fps, so it slows as it nears the target.
            float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * 10f);
            Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);

            panel.anchoredPosition = newPosition;
        }
    }
    /// <summary>
    /// A time of 0 jumps straight to the target; otherwise Translation eases there over that many
    /// seconds.
    /// </summary>
    void MoveToBttn(int position, float time = 0)
    {
        if (allowScroll)
        {
            Vector2 newPos = panel.anchoredPosition;
            newPos.x = position;
            if (time == 0)
            {
                panel.anchoredPosition = newPos;
            }
            else
                StartCoroutine(Translation(panel.anchoredPosition, newPos, time));
        }
    }
    public void StartDrag()
    {
        dragging = true;
        startDragAnchored = panel.anchoredPosition.x;
        startDragTime = Time.time;
    }
    public void EndDrag()
    {
        float value = Mathf.Abs(panel.anchoredPosition.x - startDragAnchored);
        // A flick is both short and small: under 0.3 s and between 1 unit and half a spacing. For
        // example, with a spacing of 260, a 50-unit drag in 0.2 s steps one card.
        if (Time.time - startDragTime < 0.3f && value > 1 && value < bttnDistance / 2)
        { //Flick
            // A positive move means the panel was dragged right, which brings the previous card
            // toward the centre.
            if (panel.anchoredPosition.x - startDragAnchored > 0)
            {
                SetSelectedItem(minButtonNum - 1, true);
            }
            else
            {
                SetSelectedItem(minButtonNum + 1, true);
            }
        }
        else
        {
            // A slow or long drag just releases, and Update's lerp settles the panel on the
            // nearest card.
            dragging = false;
        }
    }
    public void SetSelectedItem(int num, bool effect = false)
    {
        // Every call ends the drag; an out-of-range step at either end leaves the lerp to snap back.
        dragging = false;
        if (num >= 0 && num < bttn.Count)
        {
            minButtonNum = num; //min button number
            if (effect)
            {
                MoveToBttn(minButtonNum * -bttnDistance, clickSpeed);
            }
			else
			{
				MoveToBttn(minButtonNum * -bttnDistance, 0);
			}
        }
    }
    public void MapClicked(int num)
    {
        if (allowScroll)
        {
            // Tapping another card centres it over clickSpeed seconds.
            if (num != minButtonNum)
            {
                minButtonNum = num;
                MoveToBttn(num * -bttnDistance, clickSpeed);
            }
            else if (bttn[minButtonNum].status != THEME_STATUS.LOCKED)
            {
                // Tapping the centred non-locked card freezes the carousel until the list is shown
                // again.
                allowScroll = false;
                scrollRect.enabled = false;
            }
        }
    }
    IEnumerator Translation(Vector3 startPos, Vector3 endPos, float value)
    {
        // rate makes t reach 1 after about value seconds; Mathf.SmoothStep clamps t, so an
        // overshooting last frame still lands exactly on endPos.
        float rate = 1.0f / value;
        var t = 0.0;
        while (t < 1.0)
        {
            t += Time.deltaTime * rate;
            panel.anchoredPosition = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0f, 1f, (float)t));
            yield return null;
        }
    }
    public void NextBtn()
    {
        // At the last card the panel is pushed a quarter spacing past it, for example to -845 for
        // index 3 with a spacing of 260, and Update's lerp then pulls it back.
        if (bttn.Count > minButtonNum + 1)
        {
            minButtonNum++;
            MoveToBttn(minButtonNum * -bttnDistance, clickSpeed);
        }
        else
        {
            MoveToBttn(minButtonNum * -bttnDistance - bttnDistance / 4, clickSpeed);
        }
    }
    public void PrevBtn()
    {
        // Mirror of NextBtn: at the first card the panel overshoots a quarter spacing to the
        // right.
        if (minButtonNum - 1 >= 0)
        {
            minButtonNum--;
            MoveToBttn(minButtonNum * -bttnDistance, clickSpeed);
        }
        else
        {
            MoveToBttn(minButtonNum * -bttnDistance + bttnDistance / 4, clickSpeed);
        }
    }
    public void Close()
    {
        SoundManager.instance.PlayGameButton();
        HomeManager.instance.ShowHome();
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Acts on the card now centred in the carousel, unlocking it and selecting it with sound.
    /// </summary>
    public void UnlockTheme()
    {
        bttn[minButtonNum].UnlockTheme();
		bttn[minButtonNum].SelectTheme(true);
    }
    public void UnSelectTheme()
    {
        for (int i = 0; i < bttn.Count; i++)
        {
            // Clears only the first card whose id is saved as selected.
            if (bttn[i].id == CoreData.GetSelectedTheme())
            {
                bttn[i].UnSelect();
                break;
            }
        }
    }

}
