/*
 * Moves a platform back and forth along x by `move` each frame while `isMoving`, turning at
 * ±`Block_MaxDistance`. Direction 1 also turns at 0 when heading left, and direction 2 when
 * heading right, so the platform stays on one side. `SinkEffect` dips y along `curve`, scaled by
 * `Block_Sag`, for about 1/7 s. `FlyEffect` starts the platform 100 units ahead and brings it back
 * over about 0.2 s, snapping to its end position at the finish.
 */
using UnityEngine;

public class PlatformJoker : MonoBehaviour {

	public bool forward;
	public int direction;
	public bool isMoving;
	private float sinkTime;

	public AnimationCurve curve;

	public Vector3 move = new Vector3 (0.1f, 0, 0);

	private float flyTime;
	private Vector3 flyStartPosition;
	private Vector3 flyEndPosition;

	void Update () {
		if (isMoving) {
			if (forward) {
				if (transform.position.x > RemoteVariables.Block_MaxDistance) {
					forward = false;
				}
			}
			if (!forward) {
				if (transform.position.x * -1f > RemoteVariables.Block_MaxDistance) {
					forward = true;
				}
			}
			if ((direction == 1) && !forward) {
				if (transform.position.x < 0) 
					forward = true;
			}
			if ((direction == 2) && forward) {
				if (transform.position.x > 0) 
					forward = false;
			}

			if (forward) {
				transform.position += move;
			} else {
				transform.position -= move;
			}
		}
		if(sinkTime > 0) {
			sinkTime -= Time.deltaTime * 7f;
			float v = curve.Evaluate(sinkTime) * RemoteVariables.Block_Sag;
			var pos = this.transform.position;
			pos.y = v; 
			this.transform.position = pos;
		}
		if (flyTime > 0) {
			flyTime -= Time.deltaTime * 5f;
			transform.position = flyEndPosition + Vector3.forward * 100 * Configuration.instance.defaultCurve.Evaluate (flyTime);
		} else if (flyTime < 0) {
			transform.position = flyEndPosition;
			flyTime = 0;
		}
	}

	public void SinkEffect () {
		sinkTime = 1;
	}

	public void FlyEffect () {
		flyTime = 1;
		flyEndPosition = transform.position;
		transform.position = transform.position + Vector3.forward * 100;
	}
}
