/*
 * Eases this object toward `aim` while a game runs: each frame it closes a fraction
 * `CammeraFollowSpeed` of the x gap and 1/25 of the z gap, and holds y at its starting height.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Follow : MonoBehaviour {

	public GameObject aim;

	public RectTransform bgRectTransform;
	public RectTransform overlayRectTransform;

	private Vector3 position;

	private float y;

	private float deltaZ;

	void Awake () {
		y = this.transform.position.y;
	}

	void Update () {
		if (GameController.controller.game) {
			position = this.transform.position;
			// With `aim` 10 units to the right and a speed of 0.1, the object moves 1 unit this
			// frame.
			float deltaX = (aim.transform.position.x - this.transform.position.x) * RemoteVariables.CammeraFollowSpeed;
			position.x += deltaX;
			position.y = y;
			deltaZ = aim.transform.position.z - this.transform.position.z;
			position.z += deltaZ / 25.0f;
			this.transform.position = position;
		}
	}
}
