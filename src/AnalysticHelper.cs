/*
 * Static wrappers around Unity Analytics CustomEvent. Event names come from FIRE_EVENT values
 * turned into strings. The three video methods share one rule: skippable videos log a bare event,
 * and every other reward type logs the non-skippable event with the type as a parameter.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public class AnalysticHelper {

	/// <summary>
	/// Turns spaces into underscores under a "Song_" prefix, so "My Song" is logged as
	/// "Song_My_Song". The parameter named after the event type always carries 1. Stars and
	/// EndlessMode are added only when stars is 0 or more, so the default of -1 leaves them out.
	/// The same dictionary is then sent again as "Song_Total" to give a count across all songs.
	/// </summary>
	public static void Song(string songName, FIRE_EVENT type, int stars = -1, int endlessMode = 0){
		songName = "Song_" + songName.Replace (" ", "_");
		Dictionary<string, object> parameters = new Dictionary<string, object>{
			{type.ToString (), 1}
		};


		if (stars >= 0) {
			parameters.Add ("Stars", stars);
			parameters.Add ("EndlessMode", endlessMode);
		}
		Analytics.CustomEvent (songName, parameters);

		Analytics.CustomEvent ("Song_Total", parameters);
	}

	public static void ButtonClick(FIRE_EVENT type){
		Analytics.CustomEvent(type.ToString());
	}
		
	/// <summary>
	/// Logs Change_Ball with the chosen ball's id as the BallID parameter.
	/// </summary>
	public static void ChangeBall (int ballid) {
		string eventType = FIRE_EVENT.Change_Ball.ToString ();
		Dictionary<string,object> parameters = new Dictionary<string, object>();
		parameters.Add ("BallID",ballid);

		Analytics.CustomEvent(eventType,parameters);
	}

	/// <summary>
	/// Same pattern as ChangeBall, with the ThemeID parameter.
	/// </summary>
	public static void ChangeTheme (int themeid){
		string eventType = FIRE_EVENT.Change_Theme.ToString ();

		Dictionary<string,object> parameters = new Dictionary<string, object>();
		parameters.Add ("ThemeID",themeid);

		Analytics.CustomEvent(eventType,parameters);
	}

	/// <summary>
	/// SKIPABLE logs the skippable event with no parameters; every other type logs the non-skippable
	/// event with its Type.
	/// </summary>
	public static void VideoAttempt (VIDEOREWARD type){
		if (type != VIDEOREWARD.SKIPABLE) {
			string eventType = FIRE_EVENT.VideoNoneSkipable_Attempt.ToString ();
		
			Dictionary<string,object> parameters = new Dictionary<string, object> ();
			parameters.Add ("Type", type.ToString ());
			Analytics.CustomEvent (eventType, parameters);
		} else {
			Analytics.CustomEvent (FIRE_EVENT.VideoSkipable_Attempt.ToString ());
		}
	}

	/// <summary>
	/// Same skippable split as VideoAttempt, using the Play events.
	/// </summary>
	public static void VideoPlay (VIDEOREWARD type){
		if (type != VIDEOREWARD.SKIPABLE) {
			string eventType = FIRE_EVENT.VideoNoneSkipable_Play.ToString ();

			Dictionary<string,object> parameters = new Dictionary<string, object>();
			parameters.Add ("Type",type.ToString());
			Analytics.CustomEvent (eventType,parameters);
		} else {
			Analytics.CustomEvent (FIRE_EVENT.VideoSkipable_Play.ToString ());
		}
	}

	/// <summary>
	/// Same skippable split as VideoAttempt, using the Finish events.
	/// </summary>
	public static void VideoFinish (VIDEOREWARD type){
		if (type != VIDEOREWARD.SKIPABLE) {
			string eventType = FIRE_EVENT.VideoNoneSkipable_Finish.ToString ();

			Dictionary<string,object> parameters = new Dictionary<string, object>();
			parameters.Add ("Type",type.ToString());
			Analytics.CustomEvent (eventType, parameters);
		} else {
			Analytics.CustomEvent (FIRE_EVENT.VideoSkipable_Finish.ToString ());
		}
	}
}
