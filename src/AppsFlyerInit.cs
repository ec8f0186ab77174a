/*
 * Initializes the AppsFlyer SDK at start, only when the remote BurstMarketing setting equals 1.
 */
using UnityEngine;

public class AppsFlyerInit : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if(RemoteVariables.BurstMarketing == 1)
        {
            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setAppID(Application.identifier);

            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
        }
	}
}
