/*
 * A tutorial screen that shows at most one of five step objects at a time: four hint objects and
 * the tap-to-continue button. Each Show...Tutorial method calls ShowStep, which activates only the
 * object equal to its argument and deactivates the others. Passing null therefore hides them all.
 * The button, subscribed in Start, finishes the tutorial through TutorialManager, closes this
 * screen through ScreenManager and then initializes EnemySpawnerManager.
 */
namespace Game.UI
{
    using Game.Managers;
    using UnityEngine;

	public class TutorialScreenController : ScreenController
    {
		//=============================================
		// PUBLIC METHODS
		//=============================================
		/// <summary>
		/// Starts with every step hidden; TutorialManager then shows them one at a time.
		/// </summary>
		public override void Show()
		{
			base.Show ();

			// This runs after base.Show, so the screen always opens with no step visible,
			// whichever step was showing when it was last closed.
			ShowStep(null);
		}

		public override void Hide()
		{
			base.Hide ();
		}

		public override void UpdateValues()
		{
		}

		public void ShowLifeTutorial()
		{
			ShowStep(_lifeTutorial);
		}

		public void ShowPadTutorial()
		{
			ShowStep(_padTutorial);
		}

		public void ShowGrenadesTutorial()
		{
			ShowStep(_grenadesTutorial);
		}

		public void ShowShootTutorial()
		{
			ShowStep(_shootTutorial);
		}

		public void ShowTapToContinue()
		{
			ShowStep(_tapToContinue.gameObject);
		}

		//=============================================
		// SERIALIZABLES REFERENCES
		//=============================================
		[SerializeField]
		[Header ("View")]
		private GameObject 					_lifeTutorial				= null;

		[SerializeField]
		private GameObject 					_padTutorial				= null;

		[SerializeField]
		private GameObject 					_grenadesTutorial			= null;

		[SerializeField]
		private GameObject 					_shootTutorial				= null;

		[SerializeField]
		[Header ("Handlers")]
		private ButtonHandler 				_tapToContinue				= null;

		//=============================================
		// UNITY METHODS
		//=============================================
		private void Start()
		{
			this._tapToContinue.OnButtonDown	+= OnTapToContinueDown;
		}

		//=============================================
		// PRIVATE METHODS
		//=============================================
		private void ShowStep(GameObject step)
		{
			// All five serialized references have to be assigned. ShowStep touches each one, so a
			// missing one throws on every call, including the one in Show.
			_lifeTutorial.SetActive(_lifeTutorial == step);
			_padTutorial.SetActive(_padTutorial == step);
			_grenadesTutorial.SetActive(_grenadesTutorial == step);
			_shootTutorial.SetActive(_shootTutorial == step);
			_tapToContinue.gameObject.SetActive(_tapToContinue.gameObject == step);
		}

		//=============================================
		// EVENT HANDLERS
		//=============================================
		/// <summary>
		/// Ends the tutorial for good and starts the enemy waves that LevelManager held back.
		/// </summary>
		private void OnTapToContinueDown()
		{
			TutorialManager.Instance.Done();

			// ScreenManager finds this screen only among its own children. If it is not there, Get
			// returns null and this call throws. Hiding does not go through analytics, unlike
			// ScreenManager's Show.
			ScreenManager.Instance.Hide<TutorialScreenController>();

			// The spawner starts only after the tutorial is marked done and the screen is hidden.
			// A tap therefore ends the tutorial before any enemy appears.
			EnemySpawnerManager.Instance.Init();
		}
    }
}
