/*
 * Plays or stops named sounds from the AudioSources on this object's children, keyed by child
 * name; the SOUND_ strings are such keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : Singleton<SoundManager> {
	public static string SOUND_BUTTON = "button";
    public static string SOUND_FAIL = "fail";
	
	// group existed sounds
	
    private Dictionary<string, AudioSource> audioDic = new Dictionary<string, AudioSource> ();
    public bool dontDestroy = true;

    public static void PlaySound (string soundName, bool play = true, bool loop = false)    //关键
    {
		// When the IsSoundOn preference is off, stop requests are dropped as well as plays.
		if (Instance == null || !DoodlePref.GetBoolValue("IsSoundOn", true))
			return;
		
		Instance.playSound (soundName, play, loop);
	}

    /// <summary>
    /// Only the first instance reaches here, since Singleton.Awake destroys later copies before
    /// calling InitOnAwake.
    /// </summary>
    protected override void InitOnAwake ()
    {
        audioDic.Clear ();
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform child = this.transform.GetChild (i);
			AudioSource source = child.GetComponent<AudioSource> ();
			if (source == null)
				continue;
			// On duplicate child names the first source is kept and later ones are only logged.
			if (audioDic.ContainsKey(child.name)) {
				Debug.LogError ("two child have same name as :" + child.name);
            } else {
                audioDic.Add (child.name, source);
            }
        }

        if (dontDestroy)
        {
            DontDestroyOnLoad (this.gameObject);
        }
    }

	private void playSound (string soundKey, bool play, bool loop = false) {
		// Unknown keys are ignored without any log.
		if (!audioDic.ContainsKey (soundKey)) {
			return;			
		}
		AudioSource source = audioDic [soundKey];
		if (play) {
			source.loop = loop;
			source.Play ();
		} else {
			source.Stop ();
		}
	}
}
