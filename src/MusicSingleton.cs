/*
 * Keeps one music player alive across level loads. The first instance persists and plays. Each
 * later instance from a newly loaded scene hands its own clip, or the clip chosen through
 * SetMusic, to that first instance and then destroys itself. SetMusic also swaps the playing clip
 * immediately.
 */
using UnityEngine;

public class MusicSingleton : MonoBehaviour {

    private static MusicSingleton instance = null;
    public static MusicSingleton Instance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// Determines whether to override the currently playing song if its different.
    /// Set this to false in the first level.
    /// </summary>
    public bool ignoreSetMusic = false;
    static AudioClip setMusicClip;

    void Awake() {
        // The new scene's own clip wins when no clip has been set or ignoreSetMusic is on.
        // Otherwise a set clip that differs is played. If neither applies, the existing music is
        // only resumed if it has stopped.
        if (instance != null && instance != this) {
            // Reset the music if the audioclip has changed since last level - pre-empting LevelMusic script override.
            if (instance.GetComponent<AudioSource>().clip != GetComponent<AudioSource>().clip && (setMusicClip == null || ignoreSetMusic)) {
                instance.GetComponent<AudioSource>().clip = GetComponent<AudioSource>().clip;
                instance.GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume; ;
                instance.GetComponent<AudioSource>().Play();
            }
            else if (setMusicClip && instance.GetComponent<AudioSource>().clip != setMusicClip) {
                instance.GetComponent<AudioSource>().clip = setMusicClip;
                instance.GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume;
                instance.GetComponent<AudioSource>().Play();
            }
            else if (!instance.GetComponent<AudioSource>().isPlaying) {
                instance.GetComponent<AudioSource>().Play();
            }

            Destroy(gameObject);
            return;
        }

        instance = this;

        GetComponent<AudioSource>().Play();
        DontDestroyOnLoad(gameObject);
    }

    public static void SetMusic(AudioClip clip) {
        // Kept in a static field so that later scene loads in Awake play this clip instead of
        // their own.
        setMusicClip = clip;
        if (instance && instance.GetComponent<AudioSource>().clip != clip) {
            instance.GetComponent<AudioSource>().clip = clip;
            instance.GetComponent<AudioSource>().Play();
        }
        
    }
}
