using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Daily gift panel: one gift a day, cycling through five. Each amount is read from the "Diamond"
/// text of the panel's children "Day1" to "Day5".
/// </summary>
public class DailyGift : MonoBehaviour
{
    /// <summary>
    /// Due when the last claim was on an earlier day; an unreadable stored date counts as due.
    /// </summary>
    public static bool IsDue()
    {
        DateTime last;
        if (!DateTime.TryParse(Configuration.GetDailyGiftDate(), out last))
            return true;
        return last.Date < DateTime.Now.Date;
    }

    /// <summary>
    /// Index 0..4 of the gift due: the one after the last claimed.
    /// </summary>
    public static int DueNumber()
    {
        return (Configuration.GetDailyGiftNumber() + 1) % 5;
    }

    public void Claim()
    {
        if (IsDue())
        {
            int number = DueNumber();
            // The label must hold a plain integer or int.Parse throws.
            int amount = int.Parse(transform.Find("Day" + (number + 1) + "/Diamond").GetComponent<Text>().text);
            TopBar.instance.UpdateDiamond(amount);
            Configuration.SetDailyGift(number, DateTime.Now.ToString());
            AnalysticHelper.ButtonClick(FIRE_EVENT.DailyReward_1 + number);
        }
        Close();
    }

    public void Close()
    {
        SoundManager.instance.PlayGameButton();
        HomeManager.instance.ShowHome();
        gameObject.SetActive(false);
    }
}
