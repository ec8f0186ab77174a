/*
 * Builds a fixed pool of platform blocks, lays them out along z one beat apart, and recycles them
 * as the ball lands. Awake reads the current song, derives the beat length, builds the pool and
 * sizes the text blocks. After Start registers it as a GameController subscriber, gamePrepare,
 * gameStart, onGame, gameContinue and gameOver drive it. Each landing, MoveBlock moves the front
 * block to the back and Hit plays effects, then respawns the block ahead after 1.5 jump times.
 * Near the end of the song, the background and block colours cross-fade to the next background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Spawner : MonoBehaviour, GameSubscriber {

	public GameObject block; // block is a platform
	public GameObject trees;

	public GameObject diamond;
	/// <summary>
	/// Ball reset position; its y is also used to seat the ball when continuing.
	/// </summary>
	Vector3 ballPosition = new Vector3 (0, 0.5f, 0);
	public GameObject followCamera;
	public GameObject hitShadow;
	public ParticleSystem brustEffect;
	public ParticleSystem burnedEffect;
	public Color burnedColor;
	public static Spawner s;

    public float bmp = 0;
    /// <summary>
    /// Seconds per beat, set to 60 / bmp in Awake; e.g. bmp 120 gives 0.5 s.
    /// </summary>
    public float time;
    public float delayTime = 0;
	public int spawnCount = 0;
	List<Block> blockList;
	public AudioSource music;
	/// <summary>
	/// Lateral offsets picked at random for each spawned block.
	/// </summary>
	float[] xPositions;
	public float prevPosX = 0;

    public float fullTime;
    Vector3 blockPosition;
	Vector3 blockScale;
	/// <summary>
	/// Scale given to text blocks; x is widened in Awake to span the whole lateral range.
	/// </summary>
	Vector3 scaleTextSize = new Vector3 (16, 0.6f, 4);

	public GameObject cloneTrees;
	public float savedMusicTime;

	//background image and music theme.
	public Image[] bgsIm;
	public Color[] colors;
	/// <summary>
	/// Consecutive pairs from colors.
	/// </summary>
	public List<Color[]> colorMap;

	//mark the background change
	bool onTransition;

	public int themeId;
	private int currentBg;
	/// <summary>
	/// z of the last burned block; in endless mode, background transitions leave blocks at or
	/// behind it alone.
	/// </summary>
	private float burnPosition;

	private Item song;

	private bool showedEndlessModeText = false;
	private int bestScore;

	public Image animals;

	void Awake ( ){
		s = this;
		themeId = CoreData.GetSelectedTheme ();

		song = CoreData.instance.GetCurrentSong();
		bmp = song.bmp;

		delayTime = song.startTime;

		if (RemoteFilesData.instance.current != null) {
			music.clip = RemoteFilesData.instance.current;
		}

		float distance = RemoteVariables.Block_MaxDistance;
		// OPEN songs keep blocks one unit closer to the centre.
		if (song.type == SONGTYPE.OPEN.ToString ()) {
			distance--;
		}
			
        // 8 of the 13 entries are the full distance, so most blocks land at the far offset.
        xPositions = new float[] { 0, 1, 2, 3, distance -1, distance, distance, distance, distance, distance,
            distance, distance, distance };

		time = 60 / bmp;

		// A start time longer than one beat loses one beat; e.g. 1.2 s with 0.5 s beats becomes
		// 0.7 s.
		if (delayTime > time) {
			delayTime -= time;
		}		
		fullTime = music.clip.length - delayTime ;

		blockScale = block.transform.Find ("Square").localScale;

		blockList = new List<Block> ();

		if (blockList.Count == 0) {
			// The template block is the first pool entry, and Block_Total - 1 clones follow it.
			InsertBlock (block);

			for (int i = 1; i < RemoteVariables.Block_Total ; i++) {
				GameObject plat = Instantiate (block);
				InsertBlock (plat);
			}
		}
		
		blockPosition = block.transform.position;

		// generate mapping color with theme
		colorMap = new List<Color[]> ();
		// colors[0] and colors[1] form the first pair, and so on; with an odd count, the last
		// colour is dropped.
		for (int i = 0; i < colors.Length / 2; i++) {
			Color[] newColor = new Color[2];

			newColor[0] = colors [i*2];
			newColor[1] = colors [i*2+1];

			colorMap.Add (newColor);
		}

		// Covers the whole range from -distance to +distance plus one block width.
		scaleTextSize.x = distance*2 + blockList[0].sq.transform.localScale.x;
	}

	void Start(){
		GameController.controller.addSubcriber (this);
	}

	public void spawn(Block bl){
		Vector3 spawnPos = bl.obj.transform.position;
		spawnCount ++;
		// Each spawn is one beat further along z; e.g. time 0.5, ForwardSpeed 10 and spawnCount 4
		// give z = 20.
		spawnPos.z = time * RemoteVariables.ForwardSpeed * spawnCount;

		int xIndex = Random.Range (0,xPositions.Length);

		// After a block on the right, a positive offset is mirrored to the left 3 times in 4, so
		// the path tends to zig-zag.
		if (prevPosX > 0 && xPositions [xIndex] > 0 && Random.Range (0, 4) != 0) {
			spawnPos.x = - xPositions [xIndex];
		} else {
			spawnPos.x = xPositions [xIndex];
		}

		prevPosX = spawnPos.x;
        if (song.type != SONGTYPE.OPEN.ToString())
        {
            // One in ten blocks moves, only once spawnCount passes UpSpeedScore; for OPEN songs
            // isMoving is left as it was.
            bl.pj.isMoving = Random.Range(0, 10) == 0 && spawnCount > RemoteVariables.UpSpeedScore;
        }
        bl.pj.forward = Random.Range(0, 2) == 0;
        bl.pj.direction = Random.Range(0, 3);

		bool showedText = false;
		// Labels a single block when the music is within Block_Total - 2 beats of the clip's end.
		if(!showedEndlessModeText && music.time > music.clip.length - time * (RemoteVariables.Block_Total-2)){
			bl.text.text = LocalizationManager.instance.GetLocalizedValue("ENDLESS_MODE"); 
			showedText = true;
			showedEndlessModeText = true;
		}
		// Marks the block whose count equals the best score, once the first pool has been passed.
		// If the endless text already took this block, bestScore is bumped so the next block gets
		// the marker.
		if (spawnCount > RemoteVariables.Block_Total && spawnCount == bestScore) {
			if (!showedText) {
				bl.text.text =LocalizationManager.instance.GetLocalizedValue("NEW_HIGHSCORE"); 
				showedText = true;
			} else {
				bestScore ++;
			}
		}

		// Text blocks are centred, held still and widened.
		if (showedText) {
			bl.text.gameObject.SetActive (true);
			spawnPos.x = 0;
			bl.pj.isMoving = false;
			bl.sq.transform.localScale = scaleTextSize;
			bl.anim.gameObject.SetActive (false);
			bl.obj.transform.position = spawnPos;
		} else {
			bl.text.gameObject.SetActive (false);

			// Copies the current size from the first of the three front blocks that is not a text
			// block, so new blocks follow the resizing done by UpdateBlockSize.
			if (blockList [0].sq.transform.localScale.x != scaleTextSize.x) {
				bl.sq.transform.localScale = blockList [0].sq.transform.localScale;
			} else if (blockList [1].sq.transform.localScale.x != scaleTextSize.x) {
				bl.sq.transform.localScale = blockList [1].sq.transform.localScale;
			} else {
				bl.sq.transform.localScale = blockList [2].sq.transform.localScale;
			}

			bl.anim.gameObject.SetActive (true);
			bl.obj.transform.position = spawnPos;

			if (GameController.controller.game) {
				bl.pj.FlyEffect ();
			}
		}

		// Only one diamond at a time, after the first pool. Random.Range(0, n) == 1 gives a 1 in n
		// chance; e.g. rate 10 and timeScale 1 give 1 in 10. It is parented to the block so it
		// moves with it.
		if (spawnCount > RemoteVariables.Block_Total && !diamond.activeSelf && Random.Range(0, (int)(RemoteVariables.DiamondsRate * Ball.b.ph.timeScale)) == 1) {
			diamond.SetActive(true);
			diamond.transform.SetParent(bl.obj.transform, false);
		}
		// In endless mode, new blocks take the current background colour.
		if(Ball.b.ph.endlessMode > 0){
			bl.ma.color = colors [currentBg];
			print (colors [currentBg]);
		}
	}

	/// <summary>
	/// Caches child parts found by name; a missing "Square", "PS", "Perfect" or "Text" child makes
	/// this throw.
	/// </summary>
	void InsertBlock(GameObject obj){
		Block newBlock = new Block ();
		newBlock.obj = obj;
		newBlock.pj = obj.GetComponent<PlatformJoker> ();
		newBlock.sq = obj.transform.Find ("Square").gameObject;
		newBlock.ps = newBlock.sq.transform.Find ("PS").GetComponent<ParticleSystem>();
		newBlock.ma = newBlock.sq.GetComponent<MeshRenderer>().material;
		newBlock.psEmi = newBlock.ps.emission;
		newBlock.psMain = newBlock.ps.main;
		newBlock.psSize = newBlock.ps.sizeOverLifetime;
		newBlock.anim = newBlock.sq.transform.Find ("Perfect").GetComponent<Animator> ();
		newBlock.text = newBlock.obj.transform.Find ("Text").GetComponent<TextMesh> ();
		blockList.Add (newBlock);
	}

	/// <summary>
	/// Block 0 stays where ResetBlock put it, and the rest are spawned at 1 to Block_Total - 1
	/// beats ahead.
	/// </summary>
	public void generate() {
		spawnCount = 0;
        blockList[0].sq.transform.localScale = blockScale;
        for (int i = 1; i < RemoteVariables.Block_Total ; i++) {
			Block tmp = blockList [i];
			tmp.sq.transform.localScale = blockScale;
			spawn (tmp);
		}
	}

	public void gameStart(){
		// A replay count above zero means a continue, so the music resumes where it was saved.
		if (GameController.controller.replayCount > 0) {
			AnalysticHelper.Song (CoreData.instance.GetCurrentSong ().name, FIRE_EVENT.Continue);
			PlayMusic (savedMusicTime);
		} else {
			PlayMusic (0);
			AnalysticHelper.Song (CoreData.instance.GetCurrentSong ().name, FIRE_EVENT.Start);
		}
	}

	public void PlayMusic(float startTime){
		// Zero means a fresh start at delayTime plus FixLatency; GetMusicTime subtracts FixLatency
		// again.
		if (startTime == 0) {
			music.time = delayTime + RemoteVariables.FixLatency;
		} else {
			music.time = startTime;
		}
		music.Play();
		if(!Configuration.instance.MusicIsOn()){
			music.volume = 0;
		} else {
			music.volume = 1;
		}
	}

	public float GetMusicTime(){
		return music.time - RemoteVariables.FixLatency;
	}

	public void gamePrepare() {
		// bestScore and the endless flag must be reset before generate, because spawn reads both.
		bestScore = CoreData.GetBestScore ();
		showedEndlessModeText = false;
		Ball.b.transform.position = ballPosition;
		followCamera.transform.position = new Vector3 (0, 0, -5);
		ResetBlock ();
		generate();

		if (trees != null) {
			if (cloneTrees != null) {
				DestroyObject (cloneTrees);
			}
			cloneTrees = Instantiate (trees);
		}
	}

	public void gameContinue(){
		foreach (Block plat in blockList) {
			plat.obj.SetActive (true);
		}

		// Ascending z puts the nearest block first; the ball is seated on it, centred and still.
		blockList.Sort((x,y) => {
			Vector3 pos = x.obj.transform.position;
			return pos.z.CompareTo (y.obj.transform.position.z);
		});

		Block tmpBlock = blockList[0];
		tmpBlock.ma.color = blockList[1].ma.color;

		Ball.b.gameObject.SetActive (true);

		Vector3 newPosition = tmpBlock.obj.transform.position;
		newPosition.x = 0;
		tmpBlock.obj.transform.position = newPosition;

		tmpBlock.pj.isMoving = false;
		newPosition.y = ballPosition.y;
		Ball.b.gameObject.transform.position = newPosition;
		Ball.b.ph.trailParticleSystem.transform.position = newPosition;

		newPosition = followCamera.transform.position;
		// The camera sits 4 units behind the ball, and gravity stays off until later play turns it
		// back on.
		newPosition.z = Ball.b.transform.position.z - 4;
		newPosition.x = 0;
		followCamera.transform.position = newPosition;
		Ball.b.ph.rb.useGravity = false;
	}

	public void gameOver(){
		foreach(Block plat in blockList){
			plat.obj.SetActive (false);
		}
		Ball.b.ph.rb.velocity = Vector3.zero;
		Ball.b.gameObject.SetActive (false);
		Ball.b.ph.enabled = false;
		music.Stop ();

	}

	public void onGame(){
		// Falling below y -1 ends the game; Hit uses the same limit to stop respawning.
		if (Ball.b.transform.position.y <= -1) {
			GameController.controller.GameStop ();
		}
		// Integer truncation fires this within the last second of the clip; onTransition stops it
		// from repeating until the fade ends.
		if (onTransition == false && (int)(music.clip.length - music.time) == 0) {
			onTransition = true;
			SwitchBackGround ();
		}
	}

	public void offGame(){
	}

	void ResetBlock(){
		foreach (Block p in blockList) {
			p.obj.SetActive (true);
		}

		blockList[0].pj.isMoving = false;
		blockList[0].obj.transform.position = blockPosition;

		// Theme 0 picks a random background; other themes always use the first.
		if(themeId == 0){
			currentBg = Random.Range (0, bgsIm.Length);
		}else {
			currentBg = 0;
		}
		for (int i = 0; i < bgsIm.Length; i++) {
			bgsIm [i].transform.gameObject.SetActive (false);
		}
		bgsIm [currentBg].transform.gameObject.SetActive (true);

		for (int i = 0; i < RemoteVariables.Block_Total ; i++) {
			blockList [i].ma.color = colors[currentBg];
		}
	}

	/// <summary>
	/// Moving the landed front block to the back keeps blockList ordered by z.
	/// </summary>
	public void MoveBlock(int perfectCount){
		Block newBlock = blockList[0];
		blockList.RemoveAt (0);
		blockList.Add (newBlock);
		StartCoroutine (Hit (newBlock, perfectCount));
	}

	IEnumerator Hit(Block bl, int perfectCount){
		// No effect is played before any score; endless mode swaps the burst for the burned effect
		// and tints the block.
		if (GameController.controller.score > 0) {
			if (Ball.b.ph.endlessMode == 0) {
				burnedEffect.gameObject.SetActive (false);
				brustEffect.gameObject.SetActive (true);
				Vector3 tmpPosition = brustEffect.transform.position;
				tmpPosition.x = Ball.b.transform.position.x;
				tmpPosition.z = Ball.b.transform.position.z;
				brustEffect.transform.position = tmpPosition;
				brustEffect.Play ();
			}else {
				burnedEffect.gameObject.SetActive (true);
				brustEffect.gameObject.SetActive (false);
				Vector3 tmpPosition = burnedEffect.transform.position;
				tmpPosition.x = Ball.b.transform.position.x;
				tmpPosition.z = Ball.b.transform.position.z;
				burnedEffect.transform.position = tmpPosition;
				burnedEffect.Play ();
				StartCoroutine (BurnBlock (bl));
			}
		}

		bl.pj.SinkEffect ();
		bl.ps.gameObject.SetActive (false);
        if (perfectCount > 0)
        {
            // hard code on 3
            if (perfectCount > RemoteVariables.Block_PerfectTrigger - 3)
            {
                bl.ps.gameObject.SetActive( true);
                // Example with trigger 5: perfectCount 3 gives 1 particle at size 3, 4 gives 2 at
                // 3.5, and 5 or more gives size 4.
                bl.psMain.maxParticles = perfectCount - (RemoteVariables.Block_PerfectTrigger - 3);
                ParticleSystem.MinMaxCurve size = bl.psSize.size;

                if (bl.psMain.maxParticles == 1)
                {
                    size.curveMultiplier = 3;
                }
                else if (bl.psMain.maxParticles == 2)
                {
                    size.curveMultiplier = 3.5f;
                }
                else
                {
                    size.curveMultiplier = 4;
                }

                bl.psSize.size = size;
                bl.ps.Play();
            }

			foreach (Block plat in blockList) {
				if (plat.anim.gameObject.activeSelf) {
					// Restarts every visible "Perfect" animation from its first frame.
					plat.anim.Play ("FadeInOut", -1,0);
				}
			}
        }

		// The hit shadow grows only when no perfect particles are playing.
		if (!bl.ps.isPlaying) {
			hitShadow.transform.SetParent (bl.sq.transform, false);
			iTween.ScaleTo (hitShadow, iTween.Hash ("x", 0.56f, "y",0.56f, "time", 0.1f));
		}

        // Waiting 1.5 jump times lets the ball leave the block before it is moved ahead.
        yield return new WaitForSeconds(Ball.b.ph.GetJumpTime() * 1.5f);

		hitShadow.transform.localScale = new Vector3(0.3f,0.3f,1);
		// The diamond is hidden when it sits at this block's z.
		if (bl.obj.transform.position.z == diamond.transform.position.z)
		{
			diamond.SetActive(false);
		}
		if (Ball.b.transform.position.y > -1)
		{
			spawn (bl);
		}

		bl.ps.Stop();
		bl.ps.gameObject.SetActive (false);
    }

	/// <summary>
	/// Fades 80% toward burnedColor over at most 0.4 s, shortened so the fade ends before Hit
	/// respawns the block.
	/// </summary>
	IEnumerator BurnBlock(Block bl){
		float t = 0;
		float time = 0.4f;
		float spawnTime = Ball.b.ph.GetJumpTime () * 1.5f;
		if (time > spawnTime) {
			time = spawnTime;
		}
		Color from = bl.ma.color;
		Color to = Color.Lerp (from, burnedColor, 0.8f);
		burnPosition = bl.obj.transform.position.z;
		while (t < time) {
			t += Time.deltaTime;
			for (int i = 0; i < RemoteVariables.Block_Total; i++) {
				bl.ma.color = Color.Lerp (from, to, t / time);
			}
			yield return null;
		}
	}

	public void ChangeBlockSize(int perfectCount){
		StartCoroutine (UpdateBlockSize (perfectCount));
	}

	IEnumerator UpdateBlockSize(int perfectCount) {
		// Each frame moves a share of Block_DeltaSize, so the change takes about 0.2 s; e.g. size
		// 0.5 and deltaTime 0.02 give 0.05 per frame. Growth is applied to x and z, keeping their
		// ratio.
		float delta = RemoteVariables.Block_DeltaSize * Time.deltaTime / 0.2f ;
		Vector3 increaseDelta = new Vector3(1,0,blockList[0].sq.transform.localScale.z / blockList[0].sq.transform.localScale.x) * delta;
		float increaseAmount = RemoteVariables.Block_DeltaSize;

		// Resizes only while the new width stays strictly between Block_MinSize and Block_MaxSize;
		// perfectCount 0 does nothing.
		if ((perfectCount < 0 && blockList [0].sq.transform.localScale.x - RemoteVariables.Block_DeltaSize > RemoteVariables.Block_MinSize) || 
			(perfectCount > 0 && blockList [0].sq.transform.localScale.x + RemoteVariables.Block_DeltaSize < RemoteVariables.Block_MaxSize)) {
			while (increaseAmount > 0) {
				increaseAmount -= delta;
				foreach (Block p in blockList) {

					// Skips text blocks, which are at least scaleTextSize.x wide.
					if (p.sq.transform.localScale.x < scaleTextSize.x) {
						if (perfectCount > 0) {
							p.sq.transform.localScale += increaseDelta;
						} else {
							p.sq.transform.localScale -= increaseDelta;
						}
					}
				}
				yield return null;
			}
		}
	}

	public void SwitchBackGround(){
		// Moves on from the active background to the next one, wrapping the last back to the
		// first.
		for (int i = 0; i < bgsIm.Length; i++) {
			if (bgsIm [i].transform.gameObject.activeSelf) {
				int newId = i + 1;
				if (newId == bgsIm.Length) {
					newId = 0;
				}
				StartCoroutine (BackgroundTransition (i, newId));
				break;
			}
		}
	}

	IEnumerator BackgroundTransition(int current, int next){
		bgsIm [next].transform.gameObject.SetActive (true);
		float time = 4;
		// currentBg changes at once, so blocks spawned during the fade already take the new
		// colour.
		currentBg = next;
		bgsIm [current].CrossFadeAlpha (0, time, false);
		bgsIm [next].canvasRenderer.SetAlpha (0);
		bgsIm [next].CrossFadeAlpha (1, time, false);
		float t = 0;
		while (t < time) {
			t += Time.deltaTime;
			for (int i = 0; i < RemoteVariables.Block_Total; i++) {
				if (Ball.b.ph.endlessMode == 0 || blockList[i].obj.transform.position.z > burnPosition) {
					// Color.Lerp clamps t at 1, so block colours finish changing in the first
					// second while the images fade over 4.
					blockList [i].ma.color = Color.Lerp (colors [current], colors [next], t);
				}
				if(animals != null){
					animals.color = Color.Lerp(colors [current], colors [next], t);
				}
			}
			yield return null;
		}

		// Hiding the old image and clearing onTransition lets onGame start another transition.
		bgsIm [current].transform.gameObject.SetActive (false);
		onTransition = false;
	}
}
