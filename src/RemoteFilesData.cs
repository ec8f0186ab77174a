/*
 * Manages the song config CSV, the language CSV and the song audio files, and lives across scenes
 * as a single instance. Awake loads the config from the cached file or the bundled copy, then
 * downloads a fresh one. A parse that yields at least one song replaces songList and is written to
 * the cache. DownloadConfigFile and UpdateLanguage send a HEAD request and use its Last-Modified
 * header to choose between downloading and loading locally. For songs, IsNewData checks bundled
 * resources and then the cache, while PrepareData downloads a song and saves it. The current field
 * holds the clip most recently loaded.
 */
using UnityEngine.Networking;
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using System.Net;

public class RemoteFilesData : MonoBehaviour
{
    public const string  languageFileName = "localization.csv";
    public const string  configFileName = "songconfig.csv";

    public static RemoteFilesData instance;
    /// <summary>
    /// Only DownloadMp3Data assigns this field; the other coroutines use locals. GetProgress and
    /// GetError therefore report on the last song download.
    /// </summary>
    WWW www;

    public AudioClip current;
    public Dictionary<string, Item> songList;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            songList = new Dictionary<string, Item>();
            LoadCSVData(configFileName);
            StartCoroutine(DownloadCSVData(configFileName));
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }
    }

    public bool IsReady()
    {
        // Ready needs at least one song and the remote variables marked as loaded.
        return songList.Count > 0 && RemoteVariables.loaded;
    }

    public bool IsNewData(string song)
    {
        // The extension is stripped for the Resources path, so "abc.mp3" is looked up as
        // "Sound/abc".
        current = Resources.Load("Sound/" + song.Replace(".mp3", string.Empty)) as AudioClip;
        if (current == null && File.Exists(LocalPath(song)))
        {
            // Returns false while a cached file loads in the background, and current stays null
            // until that finishes. The method returns true only when the song is neither bundled
            // nor cached.
            StartCoroutine(LoadMp3Data(song));
            return false;
        }
        return current == null;
    }

    public void PrepareData(string song)
    {
        StartCoroutine(DownloadMp3Data(song));
    }

    //Download from Server a new audio, save it once it is fully loaded
    IEnumerator DownloadMp3Data(string song)
    {
        www = new WWW(RemotePath(song));
        yield return www;
        if (www.error == null)
        {
            current = www.GetAudioClip();
            // The bytes are cached only once the clip has fully decoded.
            if (current != null && current.loadState == AudioDataLoadState.Loaded)
            {
                SaveFileBinary(www.bytes, song);
            }
        }
    }

    //Download a resource file ( songconfig or language)
    IEnumerator DownloadCSVData(string fileName)
    {
        WWW www = new WWW(RemotePath(fileName));

        yield return www;
        if (fileName == configFileName)
        {
            if (www.error == null && www.isDone)
            {
                Dictionary<string, Item> songs = CSVReader.GetConfig(www.text);
                // A download that parses to no songs keeps the previous list and the existing
                // cache.
                if (songs.Count > 0)
                {
                    songList = songs;
                    SaveFile(www.text, fileName);
                }
            }
        }
        else if (fileName == languageFileName)
        {
            // GetDictionary applies the downloaded text itself. The text is cached only when it
            // parsed to a non-empty grid.
            if (www.error == null && www.isDone  && LocalizationManager.instance.GetDictionary(www.text))
            {
                SaveFile(www.text, fileName);
            }
        }
    }
    #region DOWNLOAD DATA

    public float GetProgress()
    {
        if (www != null)
        {
            return www.progress;
        }
        return 0;
    }

    public string GetError()
    {
        if (www != null)
        {
            return www.error;
        }
        return null;
    }

    public void DownloadConfigFile()
    {
        // A non-null result means the server date is new or no date was stored. Any request
        // failure also returns null, so offline play falls back to local data.
        string datetime = GetModifiedDate(configFileName);
        if (datetime != null)
        {
            StartCoroutine(DownloadCSVData(configFileName));
        }
        else
        {
            LoadCSVData(configFileName);
        }
    }

    // Check config file on server has any change ?
    private string GetModifiedDate(string fileName)
    {
        try
        {
            // GetResponse is synchronous, so the caller waits for the HEAD response.
            WebRequest req = WebRequest.Create(RemotePath(fileName));
            req.Method = "HEAD";
            string modifiedDate = null;

            using (WebResponse resp = req.GetResponse())
            {
                modifiedDate = resp.Headers.Get("Last-Modified");
            }

            string oldDate = PlayerPrefs.GetString("Last-Modified-" + fileName);
            // PlayerPrefs.GetString returns an empty string for an unset key, so a file never
            // checked always counts as changed.
            if (oldDate != modifiedDate || oldDate == string.Empty)
            {
                return modifiedDate;
            }

        }
        catch (Exception ex)
        {
            print(ex);
        }
        return null;
    }
    #endregion  

    public static string GetFileName(int level)
    {
        // Returns the level number as text, for example 3 becomes "3".
        return (level).ToString();
    }

    #region SAVE/LOAD
    private void SaveFile(string data, string fileName)
    {
        try
        {
            //Open the Dir and create the data file for writing.
            FileInfo configFile = new FileInfo(LocalPath(fileName));
            StreamWriter sw;
            if (!configFile.Exists)
            {
                sw = configFile.CreateText();
            }
            else
            {
                // The old file is deleted and recreated, so the new text replaces it entirely.
                configFile.Delete();
                sw = configFile.CreateText();
            }
            //Write on the file then close it.
            sw.Write(data);
            sw.Close();
        }
        catch (Exception ex)
        {
            // Write failures appear in the message popup instead of propagating.
            Util.ShowMessage(ex.Message);
        }
    }
    // save data to mp3 file
    private void SaveFileBinary(byte[] data, string fileName)
    {
        try
        {
            FileInfo configFile = new FileInfo(LocalPath(fileName));
            BinaryWriter bw = new BinaryWriter(configFile.OpenWrite());
            bw.Write(data);
            //Write on the file then close it.
            bw.Close();
        }
        catch (Exception ex)
        {
            // Save errors for audio are passed to the scene fader.
            SceneFader.instance.SetError(ex.Message);
        }
    }
    private static string LoadFile(string fileName)
    {
        // Returns an empty string when no cached file exists, and LoadCSVData treats that as "no
        // cache".
        string data = string.Empty;
        string path = LocalPath(fileName);
        //Check if file exists then read the data from the file
        if (File.Exists(path))
        {
            StreamReader sr = File.OpenText(path);
            data = sr.ReadToEnd();
            sr.Close();
        }
        return data;
    }

    private static byte[] LoadFileBinary(string fileName)
    {
        // Stays null when the file does not exist.
        byte[] data = null;
        string path = LocalPath(fileName);
        //Check if file exists then read the data from the file
        if (File.Exists(path))
        {
            using (FileStream fs = File.OpenRead(path))
            {
                using (BinaryReader br = new BinaryReader(fs))
                {
                    data = br.ReadBytes((int)fs.Length);
                }
            }
        }
        return data;
    }
    #endregion

    //Load the data from local file -> Push to current clip
    private IEnumerator LoadMp3Data(string song)
    {
        string url = "file://" + LocalPath(song);
        WWW www = new WWW(url);
        yield return www;
        
        if(www.error == null)
        {
            current = www.GetAudioClip();
        }
        
        // A cached file that fails to decode is deleted. The next IsNewData call then returns
        // true, so the song can be downloaded again.
        if (current == null || current.loadState != AudioDataLoadState.Loaded)
        {
            File.Delete(LocalPath(song));
        }
    }

    private void LoadCSVData(string fileName)
    {
        string data = LoadFile(fileName);

        if (data == string.Empty)
        {
            //if local file not exist - load from demo file
            TextAsset text = Resources.Load("Sound/" + configFileName.Replace(".csv", string.Empty)) as TextAsset;
            data = text.text;
        }

        // Only the config file name is parsed here.
        if (fileName == configFileName)
        {
            Dictionary<string, Item> songs = CSVReader.GetConfig(data);
            if (songs.Count > 0)
            {
                songList = songs;
            }
        }
    }

    /// <summary>
    /// Same Last-Modified check as the config; when unchanged, the cached language file is loaded,
    /// or the bundled one when nothing is cached.
    /// </summary>
    public void UpdateLanguage()
    {
        string datetime = GetModifiedDate(languageFileName);
        if (datetime != null)
        {
            StartCoroutine(this.DownloadCSVData(languageFileName));
        }
        else
        {
            LocalizationManager.instance.GetDictionary(RemoteFilesData.GetLanguageData()); 
        }
    }

    public static string GetLanguageData()
    { 
        string data = LoadFile(languageFileName);
        if (data != string.Empty)
            return data;
        // The bundled language file is the Resources asset "localization".
        TextAsset text = Resources.Load(languageFileName.Replace(".csv", string.Empty)) as TextAsset;
        return text.text;
    }
    // path for get data from server
    public static string RemotePath(string fileName)
    {
        if (fileName == configFileName)
        {
            return RemoteVariables.ConfigPath;
        }
        else if (fileName == languageFileName)
        {
            // Derived from the config URL: "base/songconfig.csv" becomes "base/localization.csv".
            return RemoteVariables.ConfigPath.Replace(configFileName, string.Empty) + languageFileName;
        }
        // Song files are fetched from the data path plus the file name.
        return RemoteVariables.DataPath + fileName;
    }
    // local path for saved data
    public static string LocalPath(string fileName)
    {
        return Application.persistentDataPath + "/" + fileName;
    }
};
