using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.IO;

/// <summary>
/// Persistent singleton: fades to black, makes sure a song's clip is loaded (downloading it when
/// needed), loads the scene and fades back in. The fade image and progress text must be children
/// of this object so they survive scene loads.
/// </summary>
public class SceneFader : MonoBehaviour
{
    public static SceneFader instance;

    public Image fadeImage;
    public Text progressText;

    public bool isAnimated;

    float fadeTime = 0.3f;
    IEnumerator routine;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Hide();
    }

    /// <summary>
    /// songID null loads the scene at once after the fade; otherwise the song's clip must be ready
    /// in RemoteFilesData.current first. Ignored while a fade runs.
    /// </summary>
    public void FadeTo(string scene, string songID)
    {
        if (isAnimated)
            return;
        isAnimated = true;
        routine = Fade(scene, songID);
        StartCoroutine(routine);
    }

    /// <summary>
    /// Ends the fade in the current scene and shows the message.
    /// </summary>
    public void SetError(string msg)
    {
        if (routine != null)
            StopCoroutine(routine);
        routine = null;
        Hide();
        Util.ShowMessage(msg, false);
    }

    void Hide()
    {
        fadeImage.canvasRenderer.SetAlpha(0);
        fadeImage.enabled = false;
        progressText.gameObject.SetActive(false);
        isAnimated = false;
    }

    IEnumerator Fade(string scene, string songID)
    {
        fadeImage.enabled = true;
        fadeImage.canvasRenderer.SetAlpha(0);
        fadeImage.CrossFadeAlpha(1, fadeTime, true);
        yield return new WaitForSeconds(fadeTime);

        if (songID != null)
        {
            RemoteFilesData data = RemoteFilesData.instance;
            while (!data.IsReady())
                yield return null;

            // IsNewData puts a bundled clip in current at once, or starts loading a cached file and
            // leaves current null until it ends; true means neither exists.
            bool downloading = data.IsNewData(songID);
            if (downloading)
                data.PrepareData(songID);

            while (data.current == null || data.current.loadState != AudioDataLoadState.Loaded)
            {
                if (downloading)
                {
                    if (data.GetError() != null)
                    {
                        SetError(data.GetError());
                        yield break;
                    }
                    // Downloaded bytes that do not decode leave a Failed clip.
                    if (data.current != null)
                    {
                        SetError(LocalizationManager.instance.GetLocalizedValue("SONG_LOAD_FAILED"));
                        yield break;
                    }
                    progressText.gameObject.SetActive(true);
                    progressText.text = (int)(data.GetProgress() * 100) + "%";
                }
                else if (!File.Exists(RemoteFilesData.LocalPath(songID)) && data.IsNewData(songID))
                {
                    // A cached file that did not decode has been deleted: the song is downloaded.
                    data.PrepareData(songID);
                    downloading = true;
                }
                yield return null;
            }
            progressText.gameObject.SetActive(false);
        }

        SceneManager.LoadScene(scene);
        fadeImage.CrossFadeAlpha(0, fadeTime, true);
        yield return new WaitForSeconds(fadeTime);
        fadeImage.enabled = false;
        isAnimated = false;
        routine = null;
    }
}
