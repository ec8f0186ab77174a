/*
 * Names the reward a video ad grants; the shop, song and theme screens pass one to
 * AdsManager.ShowRewardAds.
 */
using UnityEngine;

public enum VIDEOREWARD
{
    SKIPABLE,
    UNLOCKBALL,
    UNLOCKTHEME,
    UNLOCKSONG,
    CONTINUE,
    GETDIAMOND
}
