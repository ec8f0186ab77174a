/*
 * Plays sound effects as one-shots on a shared AudioSource and lives across scenes as a single
 * instance. Each PlayX method passes its clip to PlaySingleSound, which plays it only when the
 * configuration reports sound as on.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip gameButton;
    public AudioClip gameCompleted;
    public AudioClip star;
    public AudioClip die;
    public AudioClip collect;
    public AudioClip select;
    public AudioClip coins;
    public AudioClip impact;
    public AudioClip impactExtend;
    public AudioClip impactPerfect;
    public AudioClip buy;
    public static SoundManager instance;


    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != null)
        {
            // Later copies are destroyed, so the first instance keeps its clip references.
            Destroy(gameObject);
        }
    }

    public void PlaySingleSound(AudioClip clip)
    {
        if (Configuration.instance.SoundIsOn())
        {             
            // PlayOneShot lets several clips overlap on the same source.
            audioSource.PlayOneShot(clip);
        }
    }

    public void PlayGameButton()
    {
        // The button click is skipped while any clip is playing on the source, so it never stacks
        // on another sound.
        if (audioSource.isPlaying)
            return;
        PlaySingleSound(gameButton);
    }

    public void PlaySelect()
    {
        PlaySingleSound(select);
    }

    public void PlayGameCompleted()
    {
        PlaySingleSound(gameCompleted);
    }

    public void PlayDie()
    {
        PlaySingleSound(die);
    }

    public void PlayStar()
    {
        PlaySingleSound(star);
    }
    public void PlayCollect()
    {
        PlaySingleSound(collect);
    }
    public void PlayCoins()
    {
        PlaySingleSound(coins);
    }
    public void PlayImpact()
    {
        PlaySingleSound(impact);
    }

    public void PlayImpactExtend()
    {
        PlaySingleSound(impactExtend);
    }

    public void PlayBuy()
    {
        PlaySingleSound(buy);
    }
}
