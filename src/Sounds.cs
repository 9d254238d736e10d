/*
 * Sound effects go through one kept Sounds object: static helpers such as UIClick pass a clip to
 * the shared instance's Play, which checks the profile's setting first.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects on its AudioSource while the profile's sound is on. Kept across
/// scene loads; a copy in a later scene destroys itself, as BackgroundMusic does.
/// </summary>
public class Sounds : MonoBehaviour
{
    public static Sounds instance;

    public AudioClip clickSound;
    public AudioClip winSound;
    public AudioClip dragSound;
    public AudioClip dropSound;
    public AudioClip sound3;
    public AudioClip sound2;
    public AudioClip sound1;
    public AudioClip soundGo;
    public AudioClip soundTick;
    public AudioClip soundLastSecond;
    public AudioClip collectCupSound;
    public AudioClip takePieceSound;
    public AudioClip promotionSound;
    public AudioClip castlingSound;
    public AudioClip explosionSound;
    public AudioClip largeExplosionSound;
    public AudioClip checkSound;
    public AudioClip nextPieceSound;
    public AudioClip winTestSound;
    public AudioClip jetSound;

    public float jetPitchMultiplier;
    public float jetLerp;
    public float jetVolumeMultiplier;
    public float jetMaxVolume;

    private AudioSource source;

    void Awake()
    {
        // Only the first Sounds to wake is kept; the return stops a later copy from taking over
        // instance before it is destroyed.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
        source = GetComponent<AudioSource>();
    }

    public void Play(AudioClip clip)
    {
        // The setting is read on each call, so turning sound off silences the next clip at once;
        // PlayOneShot lets clips overlap on one source.
        if (SaveLoad.savedUser.soundOn)
        {
            source.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// These helpers use instance, so a Sounds must have woken in an earlier scene.
    /// </summary>
    public static void UIClick()
    {
        instance.Play(instance.clickSound);
    }

    public static void WinSound()
    {
        instance.Play(instance.winSound);
    }
}
