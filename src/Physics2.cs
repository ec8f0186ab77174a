/*
 * Moves the ball forward along z by `deltaSpeed` every fixed step while a game runs. `Jump` plans
 * each bounce so the ball lands one beat later, where a beat is `Spawner.s.time` divided by
 * `timeScale`. To do this it rewrites the global `Physics.gravity` and the ball's upward velocity.
 * `Jump` also advances the trail, light and emission colours with song progress during the first
 * song, and ramps `timeScale` after `UpSpeed`. `UpdateTimeScale` keeps the forward step and the
 * music pitch in step with the scale.
 */
using UnityEngine;

public class Physics2 : MonoBehaviour {


	private Vector3 playerPosition;

	public float deltaSpeed;
	public float vspeed;
	public float trustTime;
	private float speedUpTime;

	public Rigidbody rb;
	public ParticleSystem trailParticleSystem;

	private ParticleSystem.ColorOverLifetimeModule colorModule;
	private ParticleSystem.EmissionModule emiModule;
	private ParticleSystem.ShapeModule shapeModule;

	private ParticleSystem smokeParticleSystem;
	private ParticleSystem.MainModule smokeMainModule;

	public float timeScale = 1;
	public float timeScaleRoot = 1;

	private float beginTime;

	private float maxRange = 2.2f;
	private float minRange = 1.6f;

	public int endlessMode;

	private Gradient trailGradient;

    private ParticleSystem.MinMaxGradient mmGradient;
    public GradientColorKey[] colorKeys;
    public GradientAlphaKey[] alphaKeys;
    public Light roundLight;

    void Awake () {
		if (trailParticleSystem != null) {
			smokeParticleSystem = trailParticleSystem.transform.GetChild (0).GetComponent<ParticleSystem> ();
			shapeModule = smokeParticleSystem.shape;
			smokeMainModule = smokeParticleSystem.main;
			trailGradient = CoreData.instance.ballGradient [CoreData.GetSelectedBall ()];
			colorModule = trailParticleSystem.colorOverLifetime;
			emiModule = trailParticleSystem.emission;
            mmGradient = colorModule.color;
            colorKeys = trailGradient.colorKeys;
            alphaKeys = trailGradient.alphaKeys;
        }
	}

	/// <summary>
	/// A `replayCount` of 0 means a fresh game, so speed, mode and trail are reset. A continue
	/// keeps the current speed and endless mode.
	/// </summary>
	void OnEnable () {
		if (GameController.controller.replayCount == 0) {
			UpdateTimeScale (1);

			speedUpTime = 0;

			timeScaleRoot = 1;

			

			endlessMode = 0;

			if (trailParticleSystem != null) {
				trailParticleSystem.transform.position = this.transform.position;

				emiModule.rateOverDistance = new ParticleSystem.MinMaxCurve (0);
			}
		}

		trustTime = 0;

		Ball.b.Reset ();

		beginTime = Time.time;

		if (trailParticleSystem != null) {
			trailParticleSystem.Play ();
		}

		QualitySettings.shadows = ShadowQuality.HardOnly;
	}

	void OnDisable () {
		if (trailParticleSystem != null) {
			trailParticleSystem.Stop ();
			roundLight.range = 0;
		}
	}

	void FixedUpdate () {
		if(GameController.controller.game) {
			playerPosition = this.transform.position;
			playerPosition.z += deltaSpeed;
			this.transform.position = playerPosition;
			if (trailParticleSystem != null) {
				trailParticleSystem.transform.position = this.transform.position;
			}
		}
	}

	public bool Jump () {
		// When the song has ended after scoring, it restarts and the beat clock starts over. The
		// current speed becomes the new ramp base, and endless mode advances, so the trail grows
		// no further.
		if (!Spawner.s.music.isPlaying && GameController.controller.score > 0) {
			Spawner.s.PlayMusic (0);
			trustTime = 0;
			speedUpTime = 0;
			beginTime = Time.time;
			timeScaleRoot = timeScale;

			endlessMode++;
		}

		if (endlessMode == 0 && trailParticleSystem != null) {
			// Progress runs from 0 to 1 over the clip. At 0.5 this gives 40 particles per second,
			// a light range of 1.9 and a smoke radius of about 0.155.
			float progress = Spawner.s.music.time / Spawner.s.music.clip.length;
			emiModule.rateOverTime = new ParticleSystem.MinMaxCurve (Mathf.Lerp (30f, 50f, progress));

			for (int i = 0; i < colorKeys.Length; i++)
				colorKeys [i].color = Color.Lerp (Color.white, trailGradient.colorKeys [i].color, progress);
			for (int i = 0; i < alphaKeys.Length; i++)
				alphaKeys [i].alpha = Mathf.Lerp (trailGradient.alphaKeys [i].alpha / 15f, trailGradient.alphaKeys [i].alpha, progress);

            mmGradient.gradient.colorKeys = colorKeys;
            mmGradient.gradient.alphaKeys = alphaKeys;
            colorModule.color = mmGradient;

			roundLight.range = Mathf.Lerp (minRange, maxRange, progress);
			roundLight.color = colorKeys [0].color;

			shapeModule.radius = Mathf.Lerp (0.01f, 0.3f, progress);
			smokeMainModule.startLifetime = new ParticleSystem.MinMaxCurve(Mathf.Lerp(0.15f, 0.3f, progress));

			Ball.b.mr.material.SetColor("_EmissionColor", Color.Lerp(Color.black, trailGradient.colorKeys[colorKeys.Length - 1].color, progress));
		} else {
			Ball.b.mr.material.SetColor ("_EmissionColor", trailGradient.colorKeys [colorKeys.Length - 1].color);
			QualitySettings.shadows = ShadowQuality.Disable;
		}

		if (speedUpTime > 0 || timeScale > 1) {
			UpdateTimeScale (GetTimeScale ()); 
		}

		Vector3 velocity = rb.velocity;
		// `trustTime` adds up the planned beat times since `beginTime`, so `curTime` is the time
		// left until the planned landing. For a 0.5 s beat, any jump outside 0.4–0.6 s is refused
		// and the addition undone.
		float time = (Spawner.s.time / timeScale);
		trustTime += time;
		
		float curTime = (trustTime - (Time.time - beginTime));
		if (curTime < time * 0.8f) {
			trustTime -= time;
			return false;
		} else if (curTime > time * 1.2f) {
			trustTime -= time;
			return false;
		}
		
		// For flight time T and apex height h, gravity is 8h/T² and the launch speed is gT/2. With
		// h = 2 and T = 0.5, that gives gravity −64 and launch speed 16, which peaks at 16²/128 =
		// 2.
		float gravity = -(8 * RemoteVariables.JumpHeight) / (curTime * curTime);

		Vector3 gravityVector = Physics.gravity;
		gravityVector.y = gravity;

		Physics.gravity = gravityVector;


		velocity.y = Mathf.Abs ((curTime / 2f) * Physics.gravity.y);
		rb.velocity = velocity;

		// Records the music time at the last accepted jump.
		Spawner.s.savedMusicTime = Spawner.s.music.time;

		return true;
	}

	public float GetJumpTime () {
		return Spawner.s.time / timeScale;
	}

	public void UpdateTimeScale (float scale) {
		timeScale = scale;
		deltaSpeed = RemoteVariables.ForwardSpeed * Time.fixedDeltaTime * timeScale;
		Spawner.s.music.pitch = timeScale;
	}

	public void UpSpeed () {
		speedUpTime = Spawner.s.GetMusicTime ();
	}

	/// <summary>
	/// The scale rises linearly from `timeScaleRoot` by `UpSpeedMax` − 1 per full clip length of
	/// music since `UpSpeed`. With a root of 1, a max of 1.5 and a 100 s clip, 50 s later the scale
	/// is 1.25. A negative gap, such as after the music restarts, jumps straight to the full
	/// increase.
	/// </summary>
	float GetTimeScale () {
		float deltaTimeScale = Spawner.s.GetMusicTime () - speedUpTime;
		if (deltaTimeScale >= 0) {
			return (timeScaleRoot + deltaTimeScale / Spawner.s.music.clip.length * (RemoteVariables.UpSpeedMax - 1f));
		}
		return (timeScaleRoot + (RemoteVariables.UpSpeedMax - 1f));
	}
}
