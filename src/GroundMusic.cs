/*
 * Plays the current song as background music through an AudioSource, fading its volume toward 0.4
 * or toward 0 each frame. PlayMusic resets the shared resume position when the current song's path
 * differs from songID. It then plays the clip already held by RemoteFilesData, or starts
 * LoadMp3Data to read the local file. StopMusic only starts the fade-out and saves the playback
 * position in the static time, so the next PlayMusic for the same song resumes from there.
 */
using UnityEngine;

public class GroundMusic : MonoBehaviour
{
    public AudioSource audioSource;
    public static float time = 1f;
    public static string songID = string.Empty;

    private float smoothDelta;
    private float smoothTime = 0.9f;
    //    Is call to stop the effect
    private bool stopEffect = false;

    private void Start()
    {
        // The fade step is set once from the first frame's deltaTime: 0.018 / 0.9 = 0.02 per
        // frame, so a fade from 0 to 0.4 takes about 20 frames.
        smoothDelta = Time.deltaTime / smoothTime;
    }


    private System.Collections.IEnumerator LoadMp3Data()
    {
        AudioClip clip = null;
        // On a load error or a clip that is not fully loaded, the coroutine ends without playing
        // anything.
        string url = "file://" + RemoteFilesData.LocalPath(songID);
        WWW www = new WWW (url);
        yield return www;
        if( www.error == null )
        {
            clip = www.GetAudioClip (false, false);
        }
        if (clip == null || clip.loadState != AudioDataLoadState.Loaded) {
            yield break;
        }
        audioSource.clip = clip;
        audioSource.time = time;
        audioSource.Play();
    }

    private void Update()
    {
        if (stopEffect)
        {
            if (audioSource.volume > 0)
            {
                audioSource.volume -= smoothDelta;
            }
        }
        else
        {
            if (audioSource.volume < 0.4f)
            {
                audioSource.volume += smoothDelta;
            }
        }
    }

    public void PlayMusic()
    {
        if (Configuration.instance.MusicIsOn())
        {
            // A clip that is still running, such as one fading out, is left as it is; clearing
            // stopEffect below just fades it back in.
            if (!audioSource.isPlaying)
            {
                Item s = CoreData.instance.GetCurrentSong();
                if (songID != s.path)
                {
                    time = 0f;
                    songID = s.path;
                }
                if (RemoteFilesData.instance.current != null)
                { 
                    audioSource.clip = RemoteFilesData.instance.current;
                    audioSource.time = time;
                    audioSource.Play();
                }
                else
                {
                    StartCoroutine(LoadMp3Data());
                }
            }
            stopEffect = false;
        }
     }

    public void StopMusic()
    {
        stopEffect = true;
        // Playback is not stopped: the volume falls to zero while the clip keeps running, so a
        // later PlayMusic finds it still playing.
        time = audioSource.time;
    }

}
