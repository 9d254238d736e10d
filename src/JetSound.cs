/*
 * Plays a looping jet clip whose pitch eases toward the distance moved since the last frame, with
 * volume derived from that pitch.
 */
using UnityEngine;

public class JetSound : MonoBehaviour {

    AudioSource audio;
    Vector3 lastPosition;


    void Awake()
    {
        audio = GetComponent<AudioSource>();

        lastPosition = transform.position;
        audio.pitch = 0;
        audio.clip = Sounds.instance.jetSound;
        audio.Play();
    }

    void Update () {
        float pitch = (transform.position - lastPosition).magnitude * Sounds.instance.jetPitchMultiplier;

        audio.pitch = Mathf.Lerp(audio.pitch, pitch, Time.deltaTime * Sounds.instance.jetLerp);
        // Volume scales with the smoothed pitch, capped at the maximum, and is zero when sound is
        // off.
        audio.volume = SaveLoad.savedUser.soundOn ? Mathf.Clamp(Sounds.instance.jetVolumeMultiplier * audio.pitch, 0f, Sounds.instance.jetMaxVolume) : 0;

        lastPosition = transform.position;
    }
}
