/*
 * Sends game events and screens to analytics through the native bridge. Start opens the session
 * and, on first launch, stores the install time in PlayerPrefs and logs an Install event. Every
 * label sent through LogEventGoogleAnalytics gets an '_ftue' suffix while fewer than ten minutes
 * have passed since that stored time.
 */
namespace Game.Managers
{
using System;

using UnityEngine;

using Game.Utils;


public class AnalyticsManager : Singleton<AnalyticsManager> {


	[SerializeField]
	private GoogleAnalyticsV3 _googleAnalyticsComponent;

	private DateTime _dateInstall;


	///////////////////////////////////////////////////////////////////////////////////////////
	////   PUBLIC   			LIFECYCLE
	///////////////////////////////////////////////////////////////////////////////////////////

	private void Start ()
	{
		
		LabCave.Bridge.StartSessionGoogleAnalytics(_googleAnalyticsComponent);

		// An empty stored value marks the first launch, so Install is logged once per PlayerPrefs
		// store.
		string dateInstall = PlayerPrefs.GetString("dateInstallEvent", string.Empty);
		if (string.IsNullOrEmpty(dateInstall)) {

			_dateInstall = DateTime.Now;

			LogEventGoogleAnalytics("Install", "-", "-");
			PlayerPrefs.SetString("dateInstallEvent", _dateInstall.ToString());
			PlayerPrefs.Save();

		} else {
			// If parsing fails, _dateInstall keeps DateTime.MinValue, the elapsed time is huge and
			// no label gets the ftue suffix.
			DateTime.TryParse(dateInstall, out _dateInstall);
		}

	}

	///////////////////////////////////////////////////////////////////////////////////////////
	////   	PUBLIC		GOOGLE ANALYTICS
	///////////////////////////////////////////////////////////////////////////////////////////

	public void SendEventLoadScreen() {
		LogEventGoogleAnalytics ("LoadScreen", "Start", "Start");
	}

	public void SendEventStartGame(int wave) {
		LogEventGoogleAnalytics ("Game", "Level" + wave.ToString(), "Start");
	}

	public void SendEventEndGame(int wave) {
		LogEventGoogleAnalytics ("Game",  "Level" + wave.ToString(), "End");
	}

	public void SendEventDead(int wave, int type, int numberEnemiesEliminatedType1, int numberEnemiesEliminatedType2, int numberEnemiesEliminatedType3, int numberShots, int numberGrenadesThrown) {
		// For example, wave 3, type 0, kills 4, 2 and 1, 20 shots and 2 grenades give category
		// 'Dead3_1', action '4_2_1' and label '20_2'.
		LogEventGoogleAnalytics ("Dead" + wave.ToString() + "_" + (type + 1).ToString(), numberEnemiesEliminatedType1.ToString() + "_" + numberEnemiesEliminatedType2.ToString() + "_" + numberEnemiesEliminatedType3.ToString(), numberShots.ToString() + "_" + numberGrenadesThrown.ToString());
	}

	public void SendEventAd(string format, string placement) {
		LogEventGoogleAnalytics ("Ads", "Show " + format, placement);
	}


	public void SendEventRealMoneyPurchase(string productId, int quantity, string affiliation, double price, string currencyCode) {
		// Purchases skip LogEventGoogleAnalytics, so they never get the ftue suffix.
		LabCave.Bridge.logRealMoneyPurchase(productId, quantity, affiliation, price, currencyCode, null);
	}


	public void SendScreen(string screen) {

		LogScreenGoogleAnalytics(screen);

	}

	///////////////////////////////////////////////////////////////////////////////////////////
	////   	PRIVATE
	///////////////////////////////////////////////////////////////////////////////////////////

	private void LogEventGoogleAnalytics(string category, string action, string label) {
		LabCave.Bridge.logEventGoogleAnalytics (category, action, label + _Ftue, null);
	}

	private void LogScreenGoogleAnalytics(string screen) {
		LabCave.Bridge.logScreenGoogleAnalytics (screen, null);
	}


	///////////////////////////////////////////////////////////////////////////////////////////
	////   	PROPERTIES
	///////////////////////////////////////////////////////////////////////////////////////////

	private string _Ftue {
		get {
			// For example, 599 seconds after install gives '_ftue', while 600 seconds gives an
			// empty suffix.
			return (DateTime.Now - _dateInstall).TotalSeconds < 600 ? "_ftue" : string.Empty;

		}

	}


}


}
