/*
 * Plays short sound effects on Android through a native SoundPool, using a MediaPlayer only to
 * measure each clip's length when it is loaded. The first Awake stores the static instance and
 * builds the name table, the per-channel stream array and both Java objects. Load registers an
 * asset under its name, Play starts it on a numbered channel, and Update counts each channel's
 * remaining time down so IsPlaying can answer without asking the pool. Pause and Resume wrap the
 * pool's autoPause and autoResume and share the paused flag with Update. OnDestroy releases the
 * native objects and clears the static tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioPlayer : MonoBehaviour
{
    /// <summary>
    /// Sizes both the streams array and the pool's maximum simultaneous streams, so channel numbers
    /// given to Play, Stop and IsPlaying must lie in 0..numChannels-1.
    /// </summary>
    public int numChannels = 4;
    /// <summary>
    /// When false, Update freezes all countdowns and Resume stops every channel instead of resuming
    /// it.
    /// </summary>
    public bool sound       = true;
    
    static AudioPlayer instance;
    static Dictionary<string, AudioPlayerData> dictionary;
    /// <summary>
    /// One slot per channel; an id of 0 marks an idle channel.
    /// </summary>
    static AudioPlayerData[] streams;

    /// <summary>
    /// Serves two roles: in the dictionary, id is the pool's sound id and time the clip length in
    /// seconds; in streams, id is the pool's stream id and time the seconds left.
    /// </summary>
    struct AudioPlayerData
    {
        public int id;
        public float time;
        public bool loaded;
    };

    private static AndroidJavaObject androidSoundPool;
    private static AndroidJavaObject androidMediaPlayer;

    void Awake()
    {
        // Only the first instance initializes; later ones leave the shared static state as it is.
        if(instance == null){
            instance = this;
            Initialize();
        }
    }

    public static bool GetSound() {
        return instance.sound;
    }

    public static void SetSound(bool sound) {
        instance.sound = sound;
    }

    void Initialize()
    {
        dictionary = new Dictionary<string, AudioPlayerData>();
        streams = new AudioPlayerData[numChannels];

        int maxStreams = numChannels;
        int streamType = 3; // AudioManager.STREAM_MUSIC
        int srcQuality = 0;
        androidSoundPool = new AndroidJavaObject("android.media.SoundPool", maxStreams, streamType, srcQuality);
        androidMediaPlayer = new AndroidJavaObject("android.media.MediaPlayer");
    }

    void OnDestroy()
    {
        if (androidMediaPlayer != null) {
            androidMediaPlayer.Call ("release");
            androidMediaPlayer.Dispose ();
            androidMediaPlayer = null;
        }
        if (androidSoundPool != null) {
            androidSoundPool.Call ("release");
            androidSoundPool.Dispose ();
            androidSoundPool = null;
        }
        // With the pool nulled, Load, Play, Stop, IsPlaying, Pause and Resume all return early,
        // since each tests the pool before touching the tables.
        streams = null;
        dictionary = null;
    }

    void Update()
    {
        // Freezing here keeps a paused clip's remaining time intact.
        if (!instance.sound || paused) {
            return;
        }
        float deltaTime = Time.deltaTime;
        if (deltaTime == 0) {
            return;
        }
        // A 2.5 s clip at 60 fps loses about 0.0167 s per frame and reaches 0 after about 150
        // frames; the clamp to 0 is what makes IsPlaying turn false. A looping clip holds
        // Infinity, which never drains.
        for (int i = 0; i < instance.numChannels; ++i) {
            if (streams [i].id != 0) {
                streams [i].time -= deltaTime;
                if (streams [i].time < 0) {
                    streams [i].time = 0;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when the pool is missing or the name is already loaded. It reads
    /// "&lt;name&gt;.mp3" from the app's assets and prepares the MediaPlayer on that file only to
    /// read its duration, for example 1500 ms becomes 1.5 s.
    /// </summary>
    public static void Load(string name)
    {
        if (androidSoundPool != null && androidMediaPlayer != null) {
            if( !dictionary.ContainsKey(name))
            {
                using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject activityObject = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                using (AndroidJavaObject assetManager = activityObject.Call<AndroidJavaObject>("getAssets"))
                using (AndroidJavaObject assetFD = assetManager.Call<AndroidJavaObject>("openFd", name + ".mp3")) {
                    float time = 1;
                    long offset = assetFD.Call<long>("getStartOffset");
                    long length = assetFD.Call<long>("getLength");
                    using (AndroidJavaObject fileDescriptor = assetFD.Call<AndroidJavaObject>("getFileDescriptor")) {
                        androidMediaPlayer.Call ("reset");
                        androidMediaPlayer.Call ("setDataSource", fileDescriptor, offset, length);
                        androidMediaPlayer.Call ("prepare");
                        int duration = androidMediaPlayer.Call<int>("getDuration");
                        time = duration / 1000f;
                    }
                    int priority = 1;
                    // The pool returns 0 when loading fails; such names are not recorded, so a
                    // later Load can try again.
                    int id = androidSoundPool.Call<int>("load", assetFD, priority);
                    assetFD.Call("close");
                    if (id != 0)
                    {
                        AudioPlayerData data = new AudioPlayerData();
                        data.id = id;
                        data.time = time;
                        data.loaded = true;
                        dictionary.Add(name, data);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The channel is stopped first, even if the new sound then fails to start, which leaves it
    /// idle. Playback needs the configured sound to be on and the name to be loaded. The same
    /// volume goes to the left and right sides, and a loop value of -1 repeats without end while 0
    /// plays once.
    /// </summary>
    public static void Play(int channel, string name, float volume = 1, bool loop = false)
    {
        if (androidSoundPool != null) {
            Stop(channel);
            AudioPlayerData data;
            if (Configuration.instance.SoundIsOn() && dictionary.TryGetValue(name, out data) && data.loaded)
            {
                int priority = 0;
                int doLoop = (loop)?(-1):(0);
                float rate = 1;
                int streamId = androidSoundPool.Call<int>("play", data.id, volume, volume, priority, doLoop, rate);
                if (streamId != 0) {
                    streams [channel].id = streamId;
                    streams [channel].time = (loop)?(Mathf.Infinity):(data.time);
                }
            }
        }
    }

    public static void Stop(int channel)
    {
        // Idle channels skip the native call.
        if (androidSoundPool != null && streams[channel].id != 0)
        {
            androidSoundPool.Call("stop", streams[channel].id);
            streams[channel].id = 0;
            streams[channel].time = 0;
        }
    }

    /// <summary>
    /// Reports the local countdown: true from Play until the clip's length has elapsed or Stop is
    /// called.
    /// </summary>
    public static bool IsPlaying(int channel)
    {
        if (androidSoundPool != null && streams[channel].time != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Guards Pause and Resume against repeated calls and freezes the countdowns in Update.
    /// </summary>
    static bool paused = false;

    public static void Pause()
    {
        if (androidSoundPool != null && !paused)
        {
            paused = true;
            androidSoundPool.Call("autoPause");
        }
    }

    public static void Resume()
    {
        if (androidSoundPool != null && paused)
        {
            paused = false;
            // If sound was switched off during the pause, the channels are stopped and cleared
            // rather than resumed.
            if( instance.sound )
            {
                androidSoundPool.Call("autoResume");
            }
            else
            {
                for (int i = 0; i < instance.numChannels; ++i)
                {
                    AudioPlayer.Stop(i);
                }
            }
        }
    }
}
