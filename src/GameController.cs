/*
 * Holds the running game's state: the `game` flag, score, stars and replay count. It sits in the
 * static `controller` and forwards each lifecycle step to registered subscribers through
 * `callEvent`. `Start` runs `GamePrepare`. While `game` is false, `Update` polls `OffGame`, which
 * calls `GameStart` on a tap once the game UI is shown. While `game` is true, it runs `OnGame` and
 * steers the ball from drag input. `GameStop` saves a new best score, rates the run in stars and
 * broadcasts game over, and `GameContinue` resumes after a loss.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {

	public bool game;
	public int score;
	public int stars;

	public int replayCount;

	public static GameController controller;

    public delegate void EventCall (GameSubscriber s);

	public ParticleSystem streakPs;
    
	public ArrayList gameSubcribers;

	void Awake() {
		gameSubcribers = new ArrayList();
		controller = this;
		Input.multiTouchEnabled = false;
	}

    /// <summary>
    /// Runs `call` on each subscriber in order of registration. Adding a subscriber from inside a
    /// callback changes the `ArrayList` mid-enumeration and makes it throw.
    /// </summary>
    public void callEvent(EventCall call){
		foreach(GameSubscriber subscriber in gameSubcribers){
			call(subscriber);
		}
    }

	public void addSubcriber(GameSubscriber s){
		gameSubcribers.Add(s);
	}

	private float destination;

	private Vector2 pos;
	private float centerX;

	void Start () {
		controller = this;
		GamePrepare();
	}

	void Update () {
		if (game) {
			OnGame();
		} else {
			OffGame();
		}
	}
	
	public void GamePrepare(){
		score = 0;

		Ball.b.gameObject.SetActive(true);
		Ball.b.ph.rb.useGravity = false;

		Ball.b.mr.material.SetColor("_EmissionColor",Color.black);
		QualitySettings.shadows = ShadowQuality.HardOnly;


		UIController.ui.gameui.SetActive(true);
		TopBar.instance.GamePrepare();

		Spawner.s.gamePrepare();

		if(streakPs != null){
			streakPs.Clear();
			streakPs.Stop();

			if(streakPs.name == "Snow"){
				streakPs.Play();
			}
		}
	}

	public void GameStart() {
		game = true;
		callEvent(delegate(GameSubscriber s){
			s.gameStart();
		});

		Ball.b.ph.enabled = true;
		Ball.b.ph.rb.useGravity = true;
		Ball.b.ph.Jump();
		Spawner.s.MoveBlock(0);
		if(streakPs != null) {
			streakPs.Play();
		}
	}

	public void GameContinue() {
		
		replayCount++;
		Ball.b.mr.material.SetColor("_EmissionColor",Color.black);

		QualitySettings.shadows = ShadowQuality.HardOnly;

		UIController.ui.gameui.SetActive(true);
		// The continue event goes out only when no game is running, so a repeated call mid-game
		// raises just the counter.
		if (!game) {
			callEvent(delegate(GameSubscriber s){
				s.gameContinue();
			});
		}
	}

	public void GameStop(){
		if (game) {
			if (CoreData.GetBestScore() < score) {
				CoreData.SetBestScore (score);
				GoogleLeaderBoard.ReportScore ();
			}

			// `curScore` works out to score × time / fullTime. With fullTime 60, time 0.5 and
			// score 80, the determinant is 120 and `curScore` is about 0.67, which gives 2 stars.
			float determinant = Spawner.s.fullTime / Spawner.s.time;
			float curScore = score / determinant;

			stars = 0;
			if (curScore >= 0.3f)
				stars = 1;
			if (curScore >= 0.6f)
				stars = 2;
			if (curScore >= 1.0f)
				stars = 3;

			game = false;

            
			callEvent(delegate(GameSubscriber s){
				s.gameOver();
			});

		}
	}


	void OnGame() {

		callEvent(delegate(GameSubscriber s){
			s.onGame();
		});

		GameInput();
	}
	
	void OffGame() {
		// Anchors are reset every idle frame, so the first drag of a new game starts from the
		// current pointer position.
		pos = Input.mousePosition;
		centerX = 0;
		callEvent(delegate(GameSubscriber s){
			s.offGame();
		});
		if (Input.GetMouseButtonDown (0) && UIController.ui.gameui.activeSelf)
			GameStart ();
	}

	/// <summary>
	/// On press, the pointer and the ball's x are stored as anchors. Dragging one full screen width
	/// moves the target by `FingerSpeed` units. The ball closes 1/`FingerSensitivity` of the gap
	/// each frame, and keeps drifting toward the target after release.
	/// </summary>
	void GameInput() {
		if (Input.GetMouseButtonDown (0)) {
			pos = Input.mousePosition;
			centerX = Ball.b.transform.position.x;
		}
		if (Input.GetMouseButton (0)) {
			float deltaX = (Input.mousePosition.x - pos.x);
			destination = centerX + deltaX * RemoteVariables.FingerSpeed / Screen.width;
		}

		float deltaSpeed = (destination - Ball.b.transform.position.x) / RemoteVariables.FingerSensitivity;
		Ball.b.transform.position += Vector3.right * deltaSpeed;

		Ball.b.transform.Rotate (Vector3.right * Ball.b.ph.timeScale * RemoteVariables.ForwardSpeed + Vector3.up * deltaSpeed);
	}

}
