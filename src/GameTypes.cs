/*
 * Shared vocabulary for gameplay: tags for block kinds, analytics event names that screens such as
 * the settings list pass to AnalysticHelper.ButtonClick, and a lifecycle interface that
 * UIController implements and registers with GameController.
 */
using UnityEngine;

public enum GAMETAG
{
    Block,
    Perfect,
}
public enum FIRE_EVENT
{
    Start,
    Play,
    Continue,
    Finish,
    Button_Menu,
    Button_Share,
    Button_Tips,
    Button_Replay,
    Button_DailyReward,
    Button_Shop,
    Button_Settings,
    Button_Rate_Us,
    Button_Remove_Ads,
    DailyReward_1,
    DailyReward_2,
    DailyReward_3,
    DailyReward_4,
    DailyReward_5,
    Change_Language,
    Change_Theme,
    Change_Ball,
    VideoNoneSkipable_Attempt,
    VideoNoneSkipable_Play,
    VideoNoneSkipable_Finish,
    VideoSkipable_Attempt,
    VideoSkipable_Play,
    VideoSkipable_Finish
}
/// <summary>
/// Implementers must supply all five methods even when they ignore some, as UIController does with
/// onGame and offGame.
/// </summary>
public interface GameSubscriber
{
    void gameStart();
    void gameContinue();
    void gameOver();
    void onGame();
    void offGame();
}
