/*
 * Wraps a native ad bridge. Awake starts the ad service and subscribes two listeners, FetchAds
 * preloads the four placements, and each Show method stores a one-shot callback before asking the
 * bridge for an ad. The bridge then reports states such as show, hide, failed or an incentivized
 * result with a placement tag, and the listeners route each state by tag to the stored callback.
 * While an ad is on screen, _showingAd blocks further requests, game time is frozen and sound is
 * paused.
 */
namespace Game.Managers
{
using System;

using UnityEngine;
using UnityEngine.UI;

using Game.Utils;


public class AdsManager : Singleton<AdsManager>
{

		/// <summary>
		/// Placement tags are sent to the bridge and matched against the tag that each listener
		/// call reports. Initial and main menu are interstitial placements; shop and try-again are
		/// incentivized.
		/// </summary>
		private const string TAG_INITIAL = "scoremenu";
		private const string TAG_SHOP = "store";
		private const string TAG_MAIN_MENU = "mainmenu";
		private const string TAG_TRY_AGAIN = "continueforfree";

		/// <summary>
		/// One-shot callbacks, one per placement. The listener calls each one once and then sets it
		/// to null, so a new request replaces any callback still pending.
		/// </summary>
		private Action 				_fetchInitialVideoResultAction;
		private Action<bool>        _initialVideoResultAction;
		private Action<bool>        _shopVideoResultAction;
		private Action<bool>        _mainMenuResultAction;
		private Action<bool>        _tryAgainResultAction;

        private bool                 _showingAd;

		///////////////////////////////////////////////////////////////////////////////////////////
		////   			CONSTRUCTOR
		///////////////////////////////////////////////////////////////////////////////////////////


		public AdsManager ()
		{

		}


		private void Awake ()
		{

			base.Awake ();

			// The bridge must be started and both listeners subscribed before any fetch or show
			// request.
			LabCave.Bridge.startHeyzapAds("YOUR_HEYZAP_PUBLISHER_ID", "FLAG_DISABLE_AUTOMATIC_FETCHING");

			LabCave.Bridge.setDisplayListenerHeyzapAds("InterstitialAdDisplayListener");
			LabCave.Bridge.setDisplayListenerHeyzapAds("IncentivizedAdDisplayListener");

			LabCave.Bridge.InterstitialAdDisplayListenerDelegate += InterstitialAdDisplayListener;
			LabCave.Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;

		}

		public void FetchAds ()
		{
			
				FetchAds (null);
		}	

		public void FetchAds (Action successAction)
		{

			Debug.Log ("FetchAds");

			LabCave.Bridge.fetchHZInterstitialAd (TAG_INITIAL);
			LabCave.Bridge.fetchHZInterstitialAd (TAG_MAIN_MENU);
			LabCave.Bridge.fetchHZIncentivizedAd (TAG_SHOP);
			LabCave.Bridge.fetchHZIncentivizedAd (TAG_TRY_AGAIN);

			// Only the initial placement fires this callback, on either 'available' or
			// 'fetch_failed', so a waiting caller goes on even when loading failed.
			_fetchInitialVideoResultAction = successAction;

		}

		public void ShowMediationSuite ()
		{
			LabCave.Bridge.showMediationTestSuiteHeyzapAds ();
		}

		public void ShowInitialVideo ()
		{
			ShowInitialVideo (null);
		}


		public void ShowInitialVideo (Action<bool> successAction)
		{
			
			Debug.Log ("ShowInitialVideo");
            
			// A refused request returns silently without calling successAction. This happens while
			// an ad is showing, before the tutorial is done, or after no-ads was bought.
			if (!_showingAd && TutorialManager.Instance.IsTutorialDone && !ShopManager.Instance.NoAds) {
                
				_initialVideoResultAction = successAction;
				LabCave.Bridge.showHZInterstitialAd (TAG_INITIAL);
			}
		}

		public void ShowShopVideo (Action<bool> successAction = null)
		{
			// Rewarded placements do not check the no-ads purchase.
			if (!_showingAd) {
				_shopVideoResultAction = successAction;
				LabCave.Bridge.showHZIncentivizedAd (TAG_SHOP);
			}
		}

		public void ShowTryAgainVideo (Action<bool> successAction = null)
		{
			// As in the other Show methods, a refused request never calls the callback, so callers
			// must not wait on it.
			if (!_showingAd && LevelManager.Instance.IsGameEven) {
				_tryAgainResultAction = successAction;
				LabCave.Bridge.showHZIncentivizedAd (TAG_TRY_AGAIN);
			}
		}

		public void ShowMainMenuVideo (Action<bool> successAction = null)
		{
			if (!_showingAd && LevelManager.Instance.IsGameEven && !ShopManager.Instance.NoAds) {
				_mainMenuResultAction = successAction;
				LabCave.Bridge.showHZInterstitialAd (TAG_MAIN_MENU);
			}
		}


        ///////////////////////////////////////////////////////////////////////////////////////////
        ////    CALLBACKS
        ///////////////////////////////////////////////////////////////////////////////////////////


        private void InterstitialAdDisplayListener (string state, string tag)
		{
			Debug.Log ("InterstitialAdDisplayListener - " + state + " - " + tag);

			if (state.Equals ("show")) {
	            
				_showingAd = true;
	            
				PauseAllSounds ();
				// A timeScale of 0 freezes gameplay for the length of the ad; each ending state
				// below sets it back to 1.
				Time.timeScale = 0;

			} else if (state.Equals ("hide")) {
	            
				_showingAd = false;

				UnpauseAllSounds ();

				// Interstitials count closing the ad as success, so hide passes true to the
				// initial or main menu callback.
				if (tag == TAG_INITIAL) {
	                
					if (_initialVideoResultAction != null) {
						_initialVideoResultAction (true);
						_initialVideoResultAction = null;
					}

					AnalyticsManager.Instance.SendEventAd ("Video", TAG_INITIAL);

				} else if (tag == TAG_MAIN_MENU) {
	                
					if (_mainMenuResultAction != null) {
						_mainMenuResultAction (true);
						_mainMenuResultAction = null;
					}

					AnalyticsManager.Instance.SendEventAd ("Video", TAG_MAIN_MENU);

				}
					
				Time.timeScale = 1;
	            

			} else if (state.Equals ("available") || state.Equals ("fetch_failed")) {

				Debug.Log ("ShowInitial - " + _fetchInitialVideoResultAction);

				if (tag == TAG_INITIAL) {
	                
					if (_fetchInitialVideoResultAction != null) {
						_fetchInitialVideoResultAction ();
						_fetchInitialVideoResultAction = null;
					}

				}

	        
			} else if (state.Equals ("failed")) {
				
				_showingAd = false;

				UnpauseAllSounds ();

				LabCave.Bridge.showMessage ("Video not available", "Oops, sorry but we are out of videos. Please try again later.");

				// Reuses the incomplete branch so the pending interstitial callback receives
				// false.
				InterstitialAdDisplayListener ("incentivized_result_incomplete", tag);

				Time.timeScale = 1;
	            
			} else if (state.Equals ("audio_starting")) {
				PauseAllSounds ();
			} else if (state.Equals ("audio_finished")) {
				UnpauseAllSounds ();
			} else if (state.Equals ("incentivized_result_incomplete")) {
				
				_showingAd = false;

				if (tag == TAG_INITIAL) {
	                
					if (_initialVideoResultAction != null) {
						_initialVideoResultAction (false);
						_initialVideoResultAction = null;
					}


				} else if (tag == TAG_MAIN_MENU) {
	                
					if (_mainMenuResultAction != null) {
						_mainMenuResultAction (false);
						_mainMenuResultAction = null;
					}

				}

				Time.timeScale = 1;

			}

		}

		private void IncentivizedAdDisplayListener (string state, string tag)
		{

			Debug.Log ("IncentivizedAdDisplayListener - " + state + " - " + tag);

			if (state.Equals ("show")) {
	            
				_showingAd = true;
	            
				PauseAllSounds ();
				Time.timeScale = 0;

			} else if (state.Equals ("hide")) {
	            
				_showingAd = false;

				UnpauseAllSounds ();

				// Incentivized hide never calls a callback; only the complete and incomplete
				// result states decide the reward.
				Time.timeScale = 1;
	            

			} else if (state.Equals ("failed")) {
				
				_showingAd = false;

				UnpauseAllSounds ();

				LabCave.Bridge.showMessage ("Video not available", "Oops, sorry but we are out of videos. Please try again later.");

				IncentivizedAdDisplayListener ("incentivized_result_incomplete", tag);

				Time.timeScale = 1;

			} else if (state.Equals ("audio_starting")) {
				PauseAllSounds ();
			} else if (state.Equals ("audio_finished")) {
				UnpauseAllSounds ();
			} else if (state.Equals ("incentivized_result_complete")) {
				
				_showingAd = false;

				// Only a completed view passes true and logs a rewarded event. A failed ad reaches
				// the callback as false through the incomplete branch.
				if (tag == TAG_SHOP) {
	                
					if (_shopVideoResultAction != null) {
						_shopVideoResultAction (true);
						_shopVideoResultAction = null;
					}

					AnalyticsManager.Instance.SendEventAd ("Rewarded", TAG_SHOP);

				} else if (tag == TAG_TRY_AGAIN) {

					if (_tryAgainResultAction != null) {
						_tryAgainResultAction (true);
						_tryAgainResultAction = null;
					}

					AnalyticsManager.Instance.SendEventAd ("Rewarded", TAG_TRY_AGAIN);


				}

				Time.timeScale = 1;

			} else if (state.Equals ("incentivized_result_incomplete")) {
				
				_showingAd = false;

				if (tag == TAG_SHOP) {
	                
					if (_shopVideoResultAction != null) {
						_shopVideoResultAction (false);
						_shopVideoResultAction = null;
					}

				} else if (tag == TAG_TRY_AGAIN) {

					if (_tryAgainResultAction != null) {
						_tryAgainResultAction (false);
						_tryAgainResultAction = null;
					}

				}

				Time.timeScale = 1;

			}
		}

  

        /// <summary>
        /// Both helpers go through AudioManager, which leaves the listener untouched while the
        /// player has sound turned off.
        /// </summary>
        private void PauseAllSounds ()
		{
			AudioManager.Instance.PauseSounds ();
		}

		private void UnpauseAllSounds ()
		{
			AudioManager.Instance.UnpauseSounds ();
		}


}
}
