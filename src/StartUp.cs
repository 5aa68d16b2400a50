/*
 * Sets up the game on launch: it caps the frame rate, shows the first store screen and sends a
 * load analytics event. Once the pools report loaded, it frees unused assets, starts the main
 * music and fetches ads, and the ads callback starts the Game Center setup with the initial video.
 */
namespace Game
{
    using Game.UI;
    using Game.Utils;
	using Game.Managers;
    using UnityEngine;

    public class StartUp : MonoBehaviour
    {
        private void Start()
        {
			// GLOBALES			
			Application.targetFrameRate = 60;

			PoolsManager.Instance.OnLoaded += this.OnPoolLoaded;
			
			// Primera escena
			ScreenManager.Instance.Show<Store1ScreenController>();				
			
			// Analitycs
			AnalyticsManager.Instance.SendEventLoadScreen();
        }
			
		private void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				// Pausing freezes game time, and resuming always sets the scale back to 1.
				Time.timeScale = 0.0f;
			}
			else
			{
				Time.timeScale = 1.0f;
			}
		}

		private void OnPoolLoaded()
		{
			// Unsubscribes itself so this setup runs only once.
			PoolsManager.Instance.OnLoaded -= this.OnPoolLoaded;	
			
			// Libera memoria que no se usa por las escenas			
			Resources.UnloadUnusedAssets();
			
			// Musica
			AudioManager.Instance.Play(GlobalConstants.Audio.Main, true, AudioManager.Line.Main);			
			AdsManager.Instance.FetchAds(this.Callback);								
		}					
		
		private void Callback()
		{
			NativeManager.Instance.InitGameCenter(AdsManager.Instance.ShowInitialVideo);
		}
    }
}
