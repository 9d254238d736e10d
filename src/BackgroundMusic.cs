/*
 * Keeps one music player alive across scene loads and switches between a lobby track and a game
 * track, fading each in or out. Every frame, Update picks the wanted state from the saved user's
 * music setting, the active scene and three overlay objects. The static Play and Pause methods
 * flip a per-track flag and start a fade coroutine only when that flag changes. A running fade
 * stops as soon as its track's flag no longer matches its direction. The static methods reach the
 * object through instance, so Awake must have run first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class BackgroundMusic : MonoBehaviour
{
    /// <summary>
    /// The first copy that ran Awake. A later copy arriving with a scene load destroys itself, so
    /// the static methods keep acting on this one.
    /// </summary>
    private static BackgroundMusic instance = null;

    private AudioSource sourceLobby;
    private AudioSource sourceGame;
    public AudioClip lobbyMusic;
    public AudioClip gameMusic;
    public float volume, fadeSpeed;

    /// <summary>
    /// The wanted state of each track, set before a fade starts. Both coroutines poll these flags
    /// through IsOn to decide whether to keep fading.
    /// </summary>
    private bool isLobbyPlaying, isGamePlaying;

    private void Awake()
    {
        // A duplicate destroys its own GameObject and returns before touching any source, so the
        // surviving instance keeps its flags and fades.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
        // The object must carry at least two AudioSource components, otherwise sources[1] throws.
        AudioSource[] sources = GetComponents<AudioSource>();
        sourceLobby = sources[0];
        sourceGame = sources[1];
        sourceLobby.clip = lobbyMusic;
        sourceGame.clip = gameMusic;
    }

    /// <summary>
    /// Music switched off beats every scene rule. With no saved user yet, the scene rules apply.
    /// </summary>
    private void Update()
    {
        if (SaveLoad.savedUser != null && !SaveLoad.savedUser.musicOn)
        {
            PauseLobby();
            PauseGame();
        }
        else if (SceneManager.GetActiveScene().name == "Game")
        {
            PauseLobby();
            // The game track pauses while any of the three overlays is active. && binds tighter
            // than ||, so each singleton is null-checked before its object is read.
            if (GameButtons.instance && GameButtons.instance.timeTrialFinished.activeSelf ||
                Instructions.instructions && Instructions.instructions.instructionsBoard.activeSelf ||
                GetReady.instance && GetReady.instance.countdownHolder.activeSelf)
            {
                PauseGame();
            }
            else
            {
                PlayGame();
            }
        }
        else
        {
            PlayLobby();
            PauseGame();
        }
    }

    /// <summary>
    /// Only the change from off to on starts a coroutine, so Update can call this every frame
    /// without stacking fades.
    /// </summary>
    public static void PlayLobby()
    {
        if (!instance.isLobbyPlaying)
        {
            instance.isLobbyPlaying = true;
            instance.StartCoroutine(instance.PlayAnimation(instance.sourceLobby));
        }
    }

    public static void PauseLobby()
    {
        if (instance.isLobbyPlaying)
        {
            instance.isLobbyPlaying = false;
            instance.StartCoroutine(instance.PauseAnimation(instance.sourceLobby));
        }
    }
    public static void PlayGame()
    {
        if (!instance.isGamePlaying)
        {
            instance.isGamePlaying = true;
            instance.StartCoroutine(instance.PlayAnimation(instance.sourceGame));
        }
    }

    public static void PauseGame()
    {
        if (instance.isGamePlaying)
        {
            instance.isGamePlaying = false;
            instance.StartCoroutine(instance.PauseAnimation(instance.sourceGame));
        }
    }

    /// <summary>
    /// Starts the source when it was stopped and fades in. A fade ends as soon as its source's flag
    /// changes, so a pause fade still running gives way and the music fades back in.
    /// </summary>
    private IEnumerator PlayAnimation(AudioSource source)
    {
        Debug.Log("play");
        if (!source.isPlaying)
        {
            source.Play();
        }
        // MoveTowards never overshoots, so the volume lands exactly on the target and the != test
        // ends the loop. For example, with volume 0.5, fadeSpeed 0.25 and 60 frames per second,
        // the step is about 0.0042, so a fade from 0 takes 2 seconds.
        while (source.volume != volume && IsOn(source))
        {
            var step = fadeSpeed * Time.deltaTime;
            source.volume = Mathf.MoveTowards(source.volume, volume, step);
            yield return null;
        }
    }

    private IEnumerator PauseAnimation(AudioSource source)
    {
        Debug.Log("pause");
        // Fades down only while the track stays off. Flipping it back on mid-fade ends this loop
        // at its current volume.
        while (source.volume != 0 && !IsOn(source))
        {
            var step = fadeSpeed * Time.deltaTime;
            source.volume = Mathf.MoveTowards(source.volume, 0, step);
            yield return null;
        }
        // Stopping after the fade means the next PlayAnimation sees isPlaying false and restarts
        // the clip; music played again during the fade keeps playing.
        if (!IsOn(source))
        {
            source.Stop();
        }
    }

    private bool IsOn(AudioSource source)
    {
        // Any source other than sourceLobby counts as the game track.
        return source == sourceLobby ? isLobbyPlaying : isGamePlaying;
    }
}
