/*
 * Static helpers for moving objects, loading the gameplay scene, showing popups, loading ball
 * materials and drawing random numbers.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class Util
{
    public Util() { }

    public static void Move(GameObject obj, Vector3 movement)
    {
        obj.transform.position += movement;
    }
    public static void GoToGamePlay(string songID)
    {
        // The scene name is "Theme" plus the selected theme, so theme 2 loads "Theme2".
        SceneFader.instance.FadeTo("Theme" + CoreData.GetSelectedTheme(), songID);
    }

    public static int Rand(int max)
    {
        // Returns 0 to max. With max 3, values 0, 1 and 2 each cover a width of 1, while 3 covers
        // only 0.5.
        return (int)UnityEngine.Random.Range(0, max + 0.5f);
    }

    public static void ShowMessage(string msg, bool closeToHome = false)
    {
        if(HomeManager.instance != null)
        {
            // Uses the home screen popup when one exists, otherwise the gameplay popup.
            HomeManager.instance.messagePopup.Set(msg, closeToHome);
        }
        else
        {
            UIController.ui.messagePopup.Set(msg, closeToHome);
        }
    }

    public static Material GetBallMaterial()
    {
        // Materials are numbered from 1, so ball 0 loads "Balls/Materials/1".
        var mat = Resources.Load<Material>("Balls/Materials/"+(CoreData.GetSelectedBall() + 1));
        return mat;
    }

    public static int RandomExclude(int start, int end, int exclude)
    {
        // Sized on the assumption that exclude lies within [start, end). For start 0, end 5 and
        // exclude 2, it holds {0, 1, 3, 4}.
        int[] ints = new int[end - start - 1];
        int index = 0;
        for (int i = start; i < end; ++i)
        {
            if (i != exclude)
            {
                ints[index] = i;
                ++index;
            }
        }
        return ints[UnityEngine.Random.Range(0,ints.Length)];
    }
}
