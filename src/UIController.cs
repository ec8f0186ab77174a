/*
 * Switches gameplay screens in answer to GameController's lifecycle events. It registers itself as
 * a subscriber in Start. On game over it chooses between the continue screen and the final game
 * over screen by how many replays have been used.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIController : MonoBehaviour, GameSubscriber
{
    public static UIController ui;
    public GameObject gameui;
    public GameObject gameover;
    public GameObject continueui;
    public MessagePopup messagePopup;
    void Awake()
    {
        ui = this;
    }
    // Use this for initialization
    void Start()
    {
        GameController.controller.addSubcriber(this);
    }

    public void gameOver()
    {
        // Example: with MaxContinue 2, a replayCount of 0 or 1 offers a continue; at 2 the count
        // resets, the game over screen opens and an interstitial video is requested.
        if (GameController.controller.replayCount < RemoteVariables.MaxContinue)
        {
            continueui.SetActive(true);
        }
        else
        {
            GameController.controller.replayCount = 0;
            gameover.SetActive(true);
            AdsManager.instance.RequestInterstitialVideo();
        }
    }
    public void gameStart()
    {
        gameui.SetActive(false);
    }
    public void gameContinue()
    {
        gameui.SetActive(true);
    }
    public void offGame()
    {

    }
    public void onGame()
    {

    }
}
/// <summary>
/// Groups the objects, components and particle modules that belong to one block so they can be
/// passed together.
/// </summary>
public struct Block
{
    public GameObject obj;
    public GameObject sq;
    public Material ma;
    public PlatformJoker pj;
    public Animator anim;
    public ParticleSystem ps;
    public ParticleSystem.EmissionModule psEmi;
    public ParticleSystem.MainModule psMain;
    public ParticleSystem.SizeOverLifetimeModule psSize;
    public TextMesh text;
}
