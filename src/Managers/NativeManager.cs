/*
 * Manages platform sign-in, the leaderboard, achievements and the quit prompt through the native
 * bridge. Sign-in state is persisted between runs, and automatic sign-in attempts are counted so
 * that an unauthenticated player is retried only up to a fixed limit. Sign-in can start from
 * InitGameCenter or from the leaderboard prompt. Both paths end in onGameCenterAuth, which records
 * the result, shows the leaderboard if the prompt asked for it, and loads the player's stored
 * score. onScoreLoaded then reconciles that score with LevelManager's high score and unlocks the
 * achievements the saved record has reached.
 */
using UnityEngine;
using Game.Utils;

namespace Game.Managers
{
    public class NativeManager : Singleton<NativeManager>
    {
        #region classVariables
        /// <summary>
        /// Limit on automatic sign-in attempts while not authenticated. Once it is reached,
        /// InitGameCenter skips sign-in and runs its callback directly.
        /// </summary>
        int _maxConnectionAttemps = 3;

        System.Action _initGameCenterResultAction;

        /// <summary>
        /// Set while a sign-in started from the leaderboard prompt is pending. It keeps
        /// onGameCenterAuth from running the InitGameCenter callback for that sign-in.
        /// </summary>
        bool _initializingLeaderboard;
        /// <summary>
        /// Persisted count of InitGameCenter attempts; it only grows in this class.
        /// </summary>
        int _connectionAttemps;
        bool _isAutenticated;
        /// <summary>
        /// Set when the player accepts the leaderboard prompt, so the leaderboard opens once
        /// sign-in succeeds.
        /// </summary>
        bool _showingLeaderBoard;

        public bool IsAutenticated { get { return _isAutenticated; } }
        #endregion

        #region instanceMethods
        void Awake()
        {
            base.Awake();

            // Restores the last known sign-in result and attempt count saved by earlier runs.
            _isAutenticated = PlayerPrefs.GetInt(GlobalConstants.Persistence.Connected, 0) == 1;
            _connectionAttemps = PlayerPrefs.GetInt(GlobalConstants.Persistence.ConnectionAttemps, 0);
            
            LabCave.Bridge.addEventListener("GAME_CENTER_PLAYER_AUTHENTICATED");
            LabCave.Bridge.addEventListener("GAME_CENTER_LEADERBOARD_SCORE_LOADED");
            
            LabCave.Bridge.OnGameCenterAuth += onGameCenterAuth;
            LabCave.Bridge.OnScoreLoaded += onScoreLoaded;
            
        }

        void Update()
        {
            // close app when pressing back (android) or home (ios) button
            if (Input.GetKeyUp(KeyCode.Escape)) 
            {
                // A new dialog is created on every release of the key; only a Yes answer quits.
                LabCave.Dialog dialog = LabCave.Dialog.Create("Quit", "Are you sure you want to quit app?", "Yes", "No");
                dialog.OnComplete += OnQuitDialogComplete;
            }
        }
        #endregion
        #region actionsToCallFromJava

        public void InitGameCenter(System.Action successAction = null)
        {
            Debug.Log("InitGameCenter");

            _initGameCenterResultAction = successAction;

            // An already connected player completes sign-in synchronously here. That runs and
            // clears the callback and sets _isAutenticated, so the attempt branch below still
            // runs.
            if(LabCave.Bridge.IsPlayerConnected)
            {
                Debug.Log("InitGameCenter - PlayerIsConnected");
                onGameCenterAuth(true);
            }
            Debug.Log("InitGameCenter - IsAutenticated - " + _isAutenticated);
            // With the limit of 3, a player who is not authenticated and has 2 recorded attempts
            // gets one more try, counted as 3. On the next call the else branch runs the callback
            // directly. Authenticated players always retry, and their count still grows.
            if(_isAutenticated || _connectionAttemps < _maxConnectionAttemps)
            {
                _connectionAttemps++;

                PlayerPrefs.SetInt(GlobalConstants.Persistence.ConnectionAttemps, _connectionAttemps);
                PlayerPrefs.Save();

                Debug.Log("InitGameCenter - Bridge.initGameCenterManager");
                LabCave.Bridge.initGameCenterManager();
            }
            else
            {
                if (successAction != null)
                {
                    successAction();
                }
                _initGameCenterResultAction = null;
            }
            Debug.Log("InitGameCenter - ConnectionAttemp - " + _connectionAttemps);
        }

        /// <summary>
        /// Muestra la tabla de lideres
        /// </summary>
        public void ShowLeaderboard()
        {
            Debug.Log("ShowLeaderboard - " + _isAutenticated);
            // When not signed in, the player is asked first. Answering Yes starts sign-in, and the
            // leaderboard opens from onGameCenterAuth.
            if (_isAutenticated)
            {
                LabCave.Bridge.showLeaderboard(StoreService.AndroidIDs[StoreService.Elements.leaderboard_score]);
            }
            else
            {
                _initializingLeaderboard = true;
                LabCave.Dialog dialog = LabCave.Dialog.Create("Leaderboard", "You are not logged in Google Play to see the leaderboard. Do you want to login now?", "Yes", "No");
                dialog.OnComplete += onDialogComplete;
            }                
        }

        /// <summary>
        /// Reporta el Score en la Leaderboard
        /// </summary>
        /// <param name="score">Score.</param>
        public void ReportScore(int score)
        {
            Debug.Log("ReportScore - " + _isAutenticated + " - " + score);
            // Scores are dropped when not authenticated. After a successful sign-in, onScoreLoaded
            // reports the saved high score if it beats the stored one.
            if (_isAutenticated)
            {
                LabCave.Bridge.reportScore(score, StoreService.AndroidIDs[StoreService.Elements.leaderboard_score]);
            }            
        }

        /// <summary>
        /// Desbloquea el Achievement del ID suministrado
        /// </summary>
        /// <param name="id">Id.</param>
        public void UnlockAchievements(string id)
        {             
            // Forwards without checking authentication, unlike ReportScore.
            LabCave.Bridge.UnlockAchievement(id);
        }
    	#endregion


        #region privates
        void OnQuitDialogComplete(bool result)
        {
            if (result)
            {
                Application.Quit();
            }
        }

        void onDialogComplete(bool result)
        {
            if (result)
            {
                _showingLeaderBoard = true;
                LabCave.Bridge.initGameCenterManager();
            }
            else
            {
                _initializingLeaderboard = false;
            }
        }

        /// <summary>
        /// A failure clears _isAutenticated and its stored flag. The flag and callback are always
        /// cleared, so a callback runs at most once.
        /// </summary>
        void onGameCenterAuth(bool resultIsSucceeded)
        {
            Debug.Log("onGameCenterAuth - " + resultIsSucceeded + " - " + _initializingLeaderboard + " - " + _initGameCenterResultAction);
            if(resultIsSucceeded)
            {
                _isAutenticated = true;
                PlayerPrefs.SetInt(GlobalConstants.Persistence.Connected, _isAutenticated ? 1 : 0);

                if (_showingLeaderBoard)
                {
                    _showingLeaderBoard = false;
                    LabCave.Bridge.showLeaderboard(StoreService.AndroidIDs[StoreService.Elements.leaderboard_score]);
                }
                // Loading the stored score leads to onScoreLoaded, which merges it with the local
                // high score.
                LabCave.Bridge.loadCurrentPlayerScore(StoreService.AndroidIDs[StoreService.Elements.leaderboard_score]);
            }
            else
            {
                _isAutenticated = false;
                PlayerPrefs.SetInt(GlobalConstants.Persistence.Connected, 0);
            }

            // Sign-ins started from the leaderboard prompt skip the InitGameCenter callback.
            if(!_initializingLeaderboard && _initGameCenterResultAction != null)
            {
                _initGameCenterResultAction();
            }

            _initGameCenterResultAction = null;
            _initializingLeaderboard = false;
        }

        void onScoreLoaded(bool resultIsSucceeded, int loadedScore)
        {
            Debug.Log("onScoreLoaded - " + resultIsSucceeded + " - " + loadedScore);

            if (resultIsSucceeded)
            {
                Debug.Log("onScoreLoaded - highScore - " + LevelManager.Instance.HighScore);
                // Takes the higher of the two scores. With a stored 120 and a local 80, the local
                // high score becomes 120 and is saved, and nothing is reported because 120 is not
                // above 120. With a stored 50 and a local 80, 80 is reported.
                if (loadedScore > LevelManager.Instance.HighScore)
                {
                    LevelManager.Instance.HighScore = loadedScore;
                    LevelManager.Instance.SaveHighScore();
                }

                if (LevelManager.Instance.HighScore > 0 && LevelManager.Instance.HighScore > loadedScore)
                {
                    LabCave.Bridge.reportScore(LevelManager.Instance.HighScore, StoreService.AndroidIDs[StoreService.Elements.leaderboard_score]);
                }

                // Uses >= and passes the platform id of Elements i. With points [10, 50] and a record
                // of 50, both indexes unlock.
                for (int i = 0; i < StoreService.achievementPoints.Count; ++i)
                {
                    // Uses the saved record as it stands, unlike
                    // LevelManager.CheckUnlockAchievement, which first folds in the current run.
                    if (LevelManager.Instance.MaxEnemiesDefeated >= StoreService.achievementPoints[i])
                    {
                        LabCave.Bridge.UnlockAchievement(StoreService.AndroidIDs[(StoreService.Elements)i]);
                    }
                }
            }
        }
        #endregion
    }
}
