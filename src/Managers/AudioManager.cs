/*
 * Plays audio clips by name, either on two owned AudioSources or on a source the caller passes in,
 * and holds the player's sound setting. Awake loads the clips from Resources into a dictionary
 * keyed by name. Both the setting and the ad pause act on the global AudioListener.pause. The
 * pause helpers do nothing while sound is off, so closing an ad cannot unmute a player who
 * disabled sound.
 */
namespace Game.Managers
{
using System.Collections.Generic;


using UnityEngine;

using Game.Utils;


public class AudioManager : Singleton<AudioManager> {

	public enum Line {
		Main,
		Second
	}

	private Dictionary<string, AudioClip> _audios;

	[SerializeField]
	private AudioSource _main;

	[SerializeField]
	private AudioSource _second;

	private bool _soundSettings = true;


    ///////////////////////////////////////////////////////////////////////////////////////////
    ////   	PUBLIC		LIFECYCLE
    ///////////////////////////////////////////////////////////////////////////////////////////

    private void Awake ()
	{

		base.Awake ();

		_audios = new Dictionary<string, AudioClip> ();

		Load (GlobalConstants.Audio.Main);
		Load (GlobalConstants.Audio.Button);
		Load (GlobalConstants.Audio.Explosion);
		Load (GlobalConstants.Audio.Reload);
		Load (GlobalConstants.Audio.Bullet);
		Load (GlobalConstants.Audio.RobotDeath);


	} 

	///////////////////////////////////////////////////////////////////////////////////////////
	////   	PROPERTIES
	///////////////////////////////////////////////////////////////////////////////////////////

	public bool IsSoundSettings {
		get {
			return _soundSettings;
		}
	}

	public bool IsPaused {
		get {
			return AudioListener.pause;
		}
	}


    ///////////////////////////////////////////////////////////////////////////////////////////
    ////   	PUBLIC		PLAY
    ///////////////////////////////////////////////////////////////////////////////////////////


    public void Play (string name, bool loop = false, Line line = Line.Main)
	{

		AudioSource source = line == Line.Main ? _main : _second;
		// Stopping first cuts off whatever the line was playing, so each line carries one clip at
		// a time.
		source.Stop ();
		// The indexer throws for any name other than the six clips loaded in Awake.
		source.clip = _audios [name];
		source.loop = loop;
		source.Play ();
	}

	public void PlayExtern(string name, AudioSource audioSource, bool loop = false) {
		
		audioSource.Stop ();
		audioSource.clip = _audios [name];
		audioSource.loop = loop;
		audioSource.Play ();

	}

	///////////////////////////////////////////////////////////////////////////////////////////
	////   	PUBLIC		SOUND SETTINGS
	///////////////////////////////////////////////////////////////////////////////////////////

	public void EnableSoundSettings() {

		_soundSettings = true;

		AudioListener.pause = false;

	}

	public void DisableSoundSettings() {

		_soundSettings = false;

		AudioListener.pause = true;

	}


    ///////////////////////////////////////////////////////////////////////////////////////////
    ////   	PUBLIC		PAUSE/UNPAUSE
    ///////////////////////////////////////////////////////////////////////////////////////////

    public void PauseSounds ()
    {

        if (_soundSettings)
        {

            AudioListener.pause = true;

        }

    }

    public void UnpauseSounds ()
    {

        if (_soundSettings)
        {

            AudioListener.pause = false;

        }

    }


    ///////////////////////////////////////////////////////////////////////////////////////////
    ////   	PRIVATE
    ///////////////////////////////////////////////////////////////////////////////////////////


    private void Load (string name)
	{
		// Add throws on a repeated name, and a resource that is not found is stored as a null
		// clip.
		_audios.Add (name, Resources.Load (name, typeof(AudioClip)) as AudioClip);

    }

}


}
