/// <summary>
/// Creates the Tapstream tracker with a default config when the object starts.
/// </summary>
public class TapstreamInit : UnityEngine.MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        Tapstream.Config config = new Tapstream.Config();
        Tapstream.Create("YOUR_ACCOUNT_NAME", "YOUR_DEVELOPER_SECRET", config);
    }
}
