/*
 * Shows the tips panel in one of two styles and returns to the home screen when closed.
 */
using UnityEngine;

public class Tips : MonoBehaviour {
	public GameObject title1;
	public GameObject title2;
    public GameObject closeBtn;
	public void SetStyle(int style)
	{
		// Style 1 shows the first title with a close button; any other value shows the second
		// title and hides the close button.
		if(style == 1)
		{
			title1.SetActive(true);
			title2.SetActive(false);
            closeBtn.SetActive(true);
		}
		else
		{
			title1.SetActive(false);
			title2.SetActive(true);
            closeBtn.SetActive(false);
        }
	}
    public void Close()
    {
        SoundManager.instance.PlayGameButton();
        HomeManager.instance.ShowHome();
        this.gameObject.SetActive(false);
    }
}
