using UnityEngine;

//This program houses the musicManager, which is a variety of different code that involves the use of background music for a project. This class allows the project
//to be utilized without resetting the music on reload of the scene, and also allows for the simple observation and use of a GUI button. This manages the behavior
//of the music (such as audio level and audio pausing--the program also manages the use of the music that plays in specified scenes, and also allows for use as an
//on/off switch to allow the user control over the music in the program. 

public class MusicManager : MonoBehaviour {
    public bool useButtonIn3D;
	public AudioClip titleMusic;
	public float volumeLevel = 0.5f;
	public string titleSceneName = "TitleScene";

    /// <summary>
    /// Statics outlive scene loads, so copies in later scenes can hand their track to the first
    /// instance.
    /// </summary>
    static MusicManager instance = null;
    static AudioClip currentClip;
    static AudioSource musicAudio;
    static bool isAwake = false;

    void Awake()
    {
        //This if-block ensures that the music will not play multiple times as instances of the song become duplicated when new scenes are moved into. 
        if (!isAwake)
        {
            isAwake = true;
            // The whole GameObject persists, and this only takes effect on a root object.
            DontDestroyOnLoad(this);
            instance = this;
            
            if (this.GetComponent<AudioSource>() != null)
            {
                musicAudio = this.GetComponent<AudioSource>();
                currentClip = this.GetComponent<AudioSource>().clip;
                musicAudio.volume = volumeLevel;
                musicAudio.loop = true;
                // A stored 0 means music is on. GetInt returns 0 for a missing key, so music
                // starts on by default.
                if (PlayerPrefs.GetInt("IsMusicOn") == 0 && this.GetComponent<AudioSource>())
                {
                    PlayMusic();
                }
            }
            else
            {
                // Adding a source keeps musicAudio non-null for the static methods. currentClip
                // stays empty until a track is set.
                musicAudio = this.gameObject.AddComponent<AudioSource>();
                musicAudio.volume = volumeLevel;
                musicAudio.loop = true;
            }
        }
        else if(instance != this) {
            
            //This if-block switches to the title music when the title scene is loaded and the music is on.
            if (Application.loadedLevelName == titleSceneName && PlayerPrefs.GetInt("IsMusicOn") == 0)
            {
                // The new copy's titleMusic is used, not the first instance's.
                currentClip = titleMusic;
                PlayMusic();
            }
            //This else-statement switches to the music of the newly loaded scene's own audio source
            else
            {
                // With music off on the title scene, this branch still runs. PlayMusic then only
                // records the clip.
                if (this.GetComponent<AudioSource>())
                {
                    if (instance.GetComponent<AudioSource>() != this.GetComponent<AudioSource>())
                    {
                        currentClip = this.GetComponent<AudioSource>().clip;
                        PlayMusic();
                    }
                }
            }
			// The copy is destroyed after handing over its clip, and the first instance's source
			// keeps playing. return skips the title check below.
			Destroy(this.gameObject);
			return;
		}

		//On the title scene, even the first instance switches to the title music
		if (Application.loadedLevelName == titleSceneName)
        {
            // The title music is recorded even when music is off, so turning it on later plays it.
            currentClip = titleMusic;
            if (PlayerPrefs.GetInt("IsMusicOn") == 0)
            {
                if (this.GetComponent<AudioSource>())
                {
                    PlayMusic();
                }
            }
        }

    }

    //This code shows the 2D music button only on the title scene (unless a 3D button is used), and toggles the music
    //when the button is tapped.  
    void Update()
    {
        // This needs a GUITexture and a Button2D on this object, or a ButtonIn3D when
        // useButtonIn3D is set.
        if (!useButtonIn3D)
        {
            if (Application.loadedLevelName == titleSceneName)
            {
                // Alpha 1 shows the button on the title scene, and alpha 0 below hides it
                // elsewhere.
                Color titleColor = GetComponent<GUITexture>().color;
                titleColor.a = 1.0f;
                GetComponent<GUITexture>().color = titleColor;
            }
            else
            {
                Color titleInvisible = GetComponent<GUITexture>().color;
                titleInvisible.a = 0.0f;
                GetComponent<GUITexture>().color = titleInvisible;
            }
        }
        if (useButtonIn3D)
        {
            if (GetComponent<ButtonIn3D>().IsTapped())
            {
                ToggleMusic();
            }
        }
        else
        {
            if (Application.loadedLevelName == titleSceneName && GetComponent<Button2D>().IsTapped())
            {
                ToggleMusic();
            }
        }
    }

    //This code toggles the music by saving the new setting and then either playing the music with PlayMusic() or
    //stopping it. 
    public static void ToggleMusic()
    {
        // The stored value is the inverse of the state: on is saved as 0 and off as 1.
        bool isOn = PlayerPrefs.GetInt("IsMusicOn") == 0;
        isOn = !isOn;

        //Actual toggle control of the music
        PlayerPrefs.SetInt("IsMusicOn", System.Convert.ToInt32(!isOn));

        // Turning music back on restarts the clip from the start, because PlayMusicPrivate stops
        // before playing.
        if (isOn)
        {
            PlayMusic();
        }
        else
        {
            //stops the music when it is turned off
            musicAudio.Stop();
        }
    }


    public static void PauseMusic()
    {
        if (instance)
        {
            // A paused track is not resumed by PlayMusic. isPlaying is false, so it restarts from
            // the start.
            musicAudio.Pause();
        }
    }
    public static void PlayMusic()
    {
        if (instance)
        {
            PlayMusic(currentClip);
        }
    }

    //This method plays the targetClip. The if-block ensures that the music is on and that there is an instance to play it. 
    public static void PlayMusic(AudioClip targetClip)
    {
        // The clip is recorded even when music is off or there is no instance, so a later toggle
        // plays it.
        bool isOn = PlayerPrefs.GetInt("IsMusicOn") == 0;
        if (isOn && instance != null)
        {
            instance.PlayMusicPrivate(targetClip);
        }
        currentClip = targetClip;
    }

    void PlayMusicPrivate(AudioClip targetClip)
    {
        if (instance == null)
        {
            return;
        }

        //Prevents restarting the clip if it is already playing
        if (musicAudio.clip && musicAudio.clip == targetClip && musicAudio.isPlaying)
        {
            // The same clip already playing is left alone, so scenes that share a track play it
            // without interruption.
            return;
        }
        musicAudio.Stop();
        musicAudio.clip = targetClip;
        musicAudio.loop = true;
        musicAudio.Play();

        musicAudio.loop = true;
    }
}
