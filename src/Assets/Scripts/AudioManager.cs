/*
 * Plays music on the shared Reg.AudioMusic source. PlayMusicArray picks a random track and
 * schedules a one-second fade that ends with the clip. When the fade completes, iTween calls
 * PlayMusicAgain, which picks again, so the array loops as a playlist. PlayTrack and
 * PlayMusicArray stop tweens on the source first, which cancels any pending playlist fade.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public void PlayMusicArray(string[] _tracks)
    {
        if (Reg.AudioMusic == null) { return; }
        int cur = Random.Range(0, _tracks.Length);
        // The source is only restarted if the random pick differs from the current clip or nothing
        // is playing, so the already scheduled fade stays in place.
        if (Reg.AudioMusic.clip.name != _tracks[cur] || !Reg.AudioMusic.isPlaying)
        {
            iTween.Stop(Reg.AudioMusic.gameObject);
            Reg.AudioMusic.Stop();
            Reg.AudioMusic.clip = Resources.Load<AudioClip>(_tracks[cur]);
            Reg.AudioMusic.volume = Reg.VolumeMusic;
            Reg.AudioMusic.Play();
            // The delay is the clip length minus the one-second fade. A 180 s clip starts fading
            // at 179 s and reaches silence at its end, then PlayMusicAgain gets the same array.
            iTween.AudioTo(Reg.AudioMusic.gameObject,
                iTween.Hash("audiosource", Reg.AudioMusic, "volume", 0, "time", 1.0f, "delay", Reg.AudioMusic.clip.length - 1.0f,
                            "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "PlayMusicAgain", "oncompleteparams", _tracks));
        }
    }

    public void PlayMusicAgain(string[] _tracks)
    {
        // Stopping makes isPlaying false, so PlayMusicArray reloads even when it picks the same
        // track again.
        Reg.AudioMusic.Stop();
        PlayMusicArray(_tracks);
    }

    public void PlayTrack(string _track)
    {
        iTween.Stop(Reg.AudioMusic.gameObject);
        Reg.AudioMusic.Stop();
        Reg.AudioMusic.clip = Resources.Load<AudioClip>(_track);
        Reg.AudioMusic.volume = Reg.VolumeMusic;
        Reg.AudioMusic.Play();
    }

    public void VolumeDown(float _delay)
    {
        // The volume is captured first so the second, delayed tween can restore it after the dip
        // to zero.
        float old_value = Reg.AudioMusic.volume;
        iTween.AudioTo(Reg.AudioMusic.gameObject, iTween.Hash("audiosource", Reg.AudioMusic, "volume", 0, "time", 1.0f, "easetype", iTween.EaseType.easeInOutSine));
        iTween.AudioTo(Reg.AudioMusic.gameObject, iTween.Hash("audiosource", Reg.AudioMusic, "volume", old_value, "time", 1.0f, "delay", _delay, "easetype", iTween.EaseType.easeInOutSine));
    }
}
