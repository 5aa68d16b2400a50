/*
 * Settings panel that routes button presses to audio, leaderboard, social and rating actions, and
 * every frame redraws the version label and which of two sound indicators is visible. Start
 * subscribes the handlers once. Update calls UpdateValues on each frame, so the indicators follow
 * AudioManager's sound setting even when it changes somewhere else. The close button asks
 * ScreenManager to hide this screen type.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Utils;
using Game.Managers;

namespace Game.UI {
public class SettingsScreenController : ScreenController {

	#region Editor

	[Header("Handlers")]
	[SerializeField]
	private ButtonHandler _close = null;
	[SerializeField]
	private ButtonHandler _sound = null;
	[SerializeField]
	private ButtonHandler _leaderboard = null;
	[SerializeField]
	private ButtonHandler _rate = null;
	[SerializeField]
	private ButtonHandler _restore = null;
	[SerializeField]
	private ButtonHandler _facebook = null;
	[SerializeField]
	private ButtonHandler _twitter = null;
	[SerializeField]
	private ButtonHandler _google = null;
	[Header("View")]
	[SerializeField]
	private Text _version = null;
	[SerializeField]
	private GameObject _soundOn = null;
	[SerializeField]
	private GameObject _mute = null;

	#endregion

	#region Methods

	/// <summary>
	/// Handlers are attached here, once per component lifetime. The restore button is always hidden
	/// and the Google button always shown, whatever their state in the scene.
	/// </summary>
	private void Start () {
		_close.OnButtonDown += OnSettingsDown;
		_sound.OnButtonDown += OnSoundDown;
		_leaderboard.OnButtonDown += OnLeaderBoardDown;
		_rate.OnButtonDown += OnRateDown;
		_restore.OnButtonDown += OnRestoreDown;
		_facebook.OnButtonDown += OnFacebookDown;
		_twitter.OnButtonDown += OnTwitterDown;
		_google.OnButtonDown += OnGoogleDown;
		_restore.gameObject.SetActive (false);
		_google.gameObject.SetActive (true);
	}

	public override void Show () {
		base.Show ();
	}

	public override void Hide () {
		base.Hide ();
	}

	/// <summary>
	/// Redrawing every frame keeps the version label and sound icons current without any change
	/// notification from AudioManager.
	/// </summary>
	private void Update () {
		UpdateValues ();
	}

	public override void UpdateValues () {
		_version.text = "v" + BasicInfo.Version;
		// Exactly one of the two indicator objects is active at a time: _soundOn while sound is
		// enabled, _mute otherwise.
		if (AudioManager.Instance.IsSoundSettings) {
			_soundOn.SetActive (true);
			_mute.SetActive (false);
		} else {
			_soundOn.SetActive (false);
			_mute.SetActive (true);
		}
	}
		
	#region UI Events

	private void OnSettingsDown () {
		ScreenManager.Instance.Hide<SettingsScreenController> ();
	}

	private void OnLeaderBoardDown () {
		NativeManager.Instance.ShowLeaderboard ();
	}

	/// <summary>
	/// Only flips the stored setting; the icons swap on the next Update through UpdateValues.
	/// </summary>
	private void OnSoundDown () {
		if (AudioManager.Instance.IsSoundSettings) {
			AudioManager.Instance.DisableSoundSettings ();
		} else {
			AudioManager.Instance.EnableSoundSettings ();
		}
	}

	private void OnRestoreDown () {
	}

	private void OnFacebookDown () {
		SocialManager.Instance.ShowFacebook ();
	}

	private void OnTwitterDown () {
		SocialManager.Instance.ShowTwitter ();
	}

	private void OnGoogleDown () {
		SocialManager.Instance.ShowGoogle ();
	}

	private void OnRateDown () {
		SocialManager.Instance.ShowRateUs ();
	}

	#endregion

	#endregion

}


}
