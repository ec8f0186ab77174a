/*
 * A single AdsManager survives scene loads, starts Unity Ads and shows two kinds of video:
 * rewarded videos on request and interstitial videos on a timer. ShowRewardAds remembers the
 * reward type and source transform, and HandleShowResult reads them when the video finishes to
 * grant the reward through other singletons. RequestInterstitialVideo compares the time since
 * adsTime with RemoteVariables.AdsTime. Any ad result and any resume from pause reset adsTime, so
 * the interval counts from the last of these events.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {

	/// <summary>
	/// Set by the first AdsManager to wake; any later copy destroys its own GameObject in Awake.
	/// </summary>
	public static AdsManager instance;

	VIDEOREWARD rewardType;

	Transform source;

	bool videoReady;

	/// <summary>
	/// Time.time of the last interstitial shown, ad result or app resume; interstitial pacing is
	/// measured from it.
	/// </summary>
	float adsTime;

    private string gameId = "YOUR_UNITY_ADS_GAME_ID";

    void Awake(){
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
			if (!Advertisement.isInitialized) {
				Advertisement.Initialize (gameId, false);
			}
			adsTime = Time.time;
		} else if (instance != this){
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Attempt and play are both logged to analytics; when no rewarded video is ready, only a
	/// localized message is shown.
	/// </summary>
	public void ShowRewardAds(VIDEOREWARD type, Transform src = null){
		AnalysticHelper.VideoAttempt (type);
		if (Advertisement.IsReady ("rewardedVideo")) {
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show ("rewardedVideo", options);
			// HandleShowResult reads these two fields to decide which reward to grant.
			rewardType = type;
			source = src;
			AnalysticHelper.VideoPlay (type);
		} else {
			Util.ShowMessage (LocalizationManager.instance.GetLocalizedValue("REWARD_VIDEO_UNAVAILABLE"), false);
		}
	}

	public void RequestInterstitialVideo(){
		if (Configuration.instance.isNoAds == 0) {
			// Example with AdsTime 60: from 30 s after adsTime each call checks readiness, and
			// after 60 s an interstitial is shown and the clock restarts.
			if (Time.time - adsTime > RemoteVariables.AdsTime / 2) {
				PrepareVideo ();
			}

			if (Time.time - adsTime > RemoteVariables.AdsTime) {
				adsTime = Time.time;
				ShowInterstitialVideo ();
				PrepareVideo ();
			}

		}
	}

	public void PrepareVideo(){
		if (Advertisement.IsReady ("video")) {
			videoReady = true;
		}
	}

	public void ShowInterstitialVideo(){
		AnalysticHelper.VideoAttempt (VIDEOREWARD.SKIPABLE);
		// Plays if PrepareVideo saw the video ready earlier or it is ready now; the flag is
		// cleared once shown.
		if (videoReady || Advertisement.IsReady ("video")) {
			var options = new ShowOptions { resultCallback = HandleInterstitialVideoResult };
			Advertisement.Show ("video", options);
			AnalysticHelper.VideoPlay (VIDEOREWARD.SKIPABLE);
			videoReady = false;
		}
	}

	private void HandleShowResult (ShowResult result)
	{
		string mess = string.Empty;
		// Every rewarded result resets the clock, so watching a rewarded video also delays the
		// next interstitial.
		adsTime = Time.time;
		switch (result)
		{
		case ShowResult.Finished:
			AnalysticHelper.VideoFinish (rewardType);
			switch(rewardType){
			case VIDEOREWARD.UNLOCKBALL:
				BallList.instance.UnlockBall ();
				break;
			case VIDEOREWARD.UNLOCKTHEME:
				ThemeList.instance.UnlockTheme();
				break;
			case VIDEOREWARD.UNLOCKSONG:
				// With no source transform, the song is unlocked through the game-over screen
				// instead of the song list.
				if (source != null) {
					SongList.instance.OpenSong(source);
				} else {
					UIController.ui.gameover.GetComponent<GameCompletedUI>().UnlockedVideo();
				}
				break;

			case VIDEOREWARD.CONTINUE:
				GameController.controller.GameContinue();
				UIController.ui.continueui.SetActive(false);
				break;

			case VIDEOREWARD.GETDIAMOND:
				HomeManager.instance.shop.ReceivedAds();
				break;
			}
			break;
		case ShowResult.Skipped:
			mess = "The ad was skipped before reaching the end.";
			Util.ShowMessage (mess,false);
			break;
		case ShowResult.Failed:
			mess = "The ad failed to be shown.";
			Util.ShowMessage (mess,false);
			break;
		}
	}

	private void HandleInterstitialVideoResult(ShowResult result)
	{
		adsTime = Time.time;
		switch (result)
		{
		case ShowResult.Finished:
			AnalysticHelper.VideoFinish (VIDEOREWARD.SKIPABLE);
			break;
		}
	}

	public void OnApplicationPause(bool pauseStatus){
		// Resuming restarts the interstitial interval.
		if(pauseStatus == false){
			adsTime = Time.time;
		}
	}
}
