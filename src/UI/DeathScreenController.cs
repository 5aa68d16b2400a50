/*
 * Shows the end-of-round results: score, high score and a new-record marker, and reports the score
 * to the online leaderboard. Each of its two buttons requests an ad video and then, after a 0.1 s
 * delay, switches screens. One goes back to the store and the other starts a new gameplay round
 * together with the HUD.
 */
namespace Game.UI
{
    using Game.Managers;
    using Game.Utils;
    using UnityEngine;
    using UnityEngine.UI;
    using Game.Events;

	public class DeathScreenController : ScreenController
    {
		//=============================================
		// PUBLIC METHODS
		//=============================================
		public override void Show()
		{
			base.Show ();			
			
			// The enemy-kill check runs before the high-score check. The high score text is read
			// after both, so it shows the value LevelManager holds once they have run.
			LevelManager.Instance.CheckMaxEnemiesDefeated();

			// New highscore			
			if(LevelManager.Instance.CheckNewHighScore())
			{
				_newHighScoreItem.SetActive(true);
			}
			else
			{
				_newHighScoreItem.SetActive(false);
			}
			
            this._score.text = LevelManager.Instance.Score.ToString();
			this._highScore.text = LevelManager.Instance.HighScore.ToString();		
			
			// Online Highscore
			NativeManager.Instance.ReportScore(LevelManager.Instance.Score);
		}
		
		public override void Hide()
		{
			base.Hide ();
		}
		
		public override void UpdateValues()
		{
		}
		
		//=============================================
		// SERIALIZABLES REFERENCES
		//=============================================		
		[SerializeField]
		[Header ("View")]
		private Text 						_score						= null;

		[SerializeField]
		private Text 						_highScore 					= null;	
		
		[SerializeField]
		private GameObject 					_newHighScoreItem 			= null;
		
		[SerializeField]
		[Header ("Handlers")]
		private ButtonHandler 				_mainMenu         			= null;

		[SerializeField]
		private ButtonHandler 				_tryAgain         			= null;		

		//=============================================
		// UNITY METHODS
		//=============================================
		private void Start()
		{			
			// These subscriptions are made once in Start and are not repeated on each Show.
			this._mainMenu.OnButtonDown  	+= OnMainMenuDown;
			this._tryAgain.OnButtonDown		+= OnTryAgainDown;
		}
		
		//=============================================
		// EVENT HANDLERS
		//=============================================					
		private void OnMainMenuDown()
		{	
			AdsManager.Instance.ShowMainMenuVideo(null);

			UtilsManager.Instance.ExecuteDelay(ScreenManager.Instance.ChangeScreen<Store1ScreenController>, 0.1f);
		}

		private void OnTryAgainDown()
		{	
			AdsManager.Instance.ShowTryAgainVideo(null);

			// Shop unlock timers are checked before the new round's screens are shown.
			ShopManager.Instance.CheckUnlockTime();

			UtilsManager.Instance.ExecuteDelay(ScreenManager.Instance.ChangeScreen<GameplayScreenController, HUDScreenController>, 0.1f);
		}
    }
}
