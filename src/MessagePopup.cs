using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message box with one close button; shown through Util.ShowMessage.
/// </summary>
public class MessagePopup : MonoBehaviour
{
    public Text messageText;
    bool closeToHome;

    public void Set(string msg, bool closeToHome)
    {
        messageText.text = msg;
        this.closeToHome = closeToHome;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the popup; a message set with closeToHome also returns to the Home scene.
    /// </summary>
    public void Close()
    {
        SoundManager.instance.PlayGameButton();
        gameObject.SetActive(false);
        if (closeToHome)
        {
            closeToHome = false;
            SceneFader.instance.FadeTo("Home", null);
        }
    }
}
