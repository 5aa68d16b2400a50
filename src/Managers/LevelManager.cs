using UnityEngine;
using Game.Utils;
using Game.Player;
using Game.Events;
using Game.UI;

namespace Game.Managers
{
    /// <summary>
    /// Per-run kill counters and score, plus the best kill total and high score saved in
    /// PlayerPrefs.
    /// </summary>
    public class LevelManager : Singleton<LevelManager>
    {
        [SerializeField]
        PlayerController _playerController;

        /// <summary>
        /// Not persisted. Counts Init calls since launch.
        /// </summary>
        int _numberGamesPlayed;

        int _numberNormalEnemiesEliminated;
        int _numberFastEnemiesEliminated;
        int _numberHeavyEnemiesEliminated;

        int _maxEnemiesDefeated;

        int _score;
        int _highScore;

        public PlayerController PlayerController { get { return _playerController; } }

        /// <summary>
        /// Before any Init the count is 0, giving true. After the first Init it is 1, giving false,
        /// and after the second it is 2, giving true.
        /// </summary>
        public bool IsGameEven { get { return _numberGamesPlayed % 2 != 1; } } //El juego siempre inicia en posicion 0, sin embargo retornar posicion 0 es raid, por eso el residuo se debe comparar con 1 y no 0

        /// <summary>
        /// Obtiene y Establece el numero de enemigos normales eliminados
        /// </summary>
        public int NumberNormalEnemiesEliminated
        {
            get { return _numberNormalEnemiesEliminated; }
            set { _numberNormalEnemiesEliminated = value; }
        }
        /// <summary>
        /// Obtiene y Establece el numero de enemigos rapido eliminados
        /// </summary>
        public int NumberFastEnemiesEliminated
        {
            get { return _numberFastEnemiesEliminated; }
            set { _numberFastEnemiesEliminated = value; }
        }
        /// <summary>
        /// Obtiene y Establece el numero de enemigos pesado eliminados
        /// </summary>
        public int NumberHeavyEnemiesEliminated
        {
            get { return _numberHeavyEnemiesEliminated; }
            set { _numberHeavyEnemiesEliminated = value; }
        }
        
        public int Score 
        {
            get { return _score; }
            set { _score = value; }
        }

        public int HighScore 
        {
            get { return _highScore; }
            set { _highScore = value; }
        }

        public int MaxEnemiesDefeated { get { return _maxEnemiesDefeated; } }

        void Awake()
        {
            base.Awake();

            _maxEnemiesDefeated = PlayerPrefs.GetInt(GlobalConstants.Persistence.MaxNumberEnemies, 0);
            _highScore = PlayerPrefs.GetInt(GlobalConstants.Persistence.Score, 0);

        }

        void Start()
        {
            // Registered in Start so that the Awake of EventsManager has already run.
            EventsManager.Instance.GetEventCenter<DefaultEventsCenter>().Register(DefaultEventsCenter.OnPlayerDie, OnPlayerDie);
        }

        /// <summary>
        /// Inicializa los datos del nivel y los enemigos
        /// </summary>
        public void Init(bool delayEnemySpawnerManagerInit = false)
        {
            _numberNormalEnemiesEliminated = 0;
            _numberFastEnemiesEliminated = 0;
            _numberHeavyEnemiesEliminated = 0;

            _score = 0;


            _playerController.Init();

            if (!delayEnemySpawnerManagerInit)
            {
                EnemySpawnerManager.Instance.Init();
            }

            // Incremented last, so IsGameEven reflects the new count only after the reset and the
            // spawner start.
            _numberGamesPlayed++;

        }



        #region Records
        /// <summary>
        /// Updates the record first so this run counts. Achievement index i must line up with
        /// StoreService.Elements. With points [10, 50] and a record of 50, both indexes unlock.
        /// </summary>
        public void CheckUnlockAchievement()
        {
            CheckMaxEnemiesDefeated();
            for (int i = 0; i < StoreService.achievementPoints.Count; ++i)
            {
                if (_maxEnemiesDefeated >= StoreService.achievementPoints[i])
                {
                    NativeManager.Instance.UnlockAchievements(StoreService.AndroidIDs[(StoreService.Elements)i]);
                }
            }
        }

        public void SaveMaxEnemiesDefeated()
        {
            PlayerPrefs.SetInt(GlobalConstants.Persistence.MaxNumberEnemies, _maxEnemiesDefeated);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// For example, 5 + 2 + 1 = 8 against a record of 7 is saved and returns true. A tie
        /// returns false and is not saved.
        /// </summary>
        public bool CheckMaxEnemiesDefeated()
        {
            int defeat = _numberNormalEnemiesEliminated + _numberFastEnemiesEliminated + _numberHeavyEnemiesEliminated;
            if (defeat > _maxEnemiesDefeated)
            {
                _maxEnemiesDefeated = defeat;
                SaveMaxEnemiesDefeated();
                return true;
            }
            return false;
        }

        public void SaveHighScore()
        {
            PlayerPrefs.SetInt(GlobalConstants.Persistence.Score, _highScore);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Only a strictly higher score is saved. An equal score returns false.
        /// </summary>
        public bool CheckNewHighScore()
        {
            if (_score > _highScore)
            {
                _highScore = _score;
                SaveHighScore();

                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Evento que se ejecuta al morir el personaje
        /// </summary>
        void OnPlayerDie(MonoBehaviour sender, MessageWrapper e)
        {
            // The spawner is stopped before the death screen is shown.
            EnemySpawnerManager.Instance.Stop();
            ScreenManager.Instance.ChangeScreen<DeathScreenController>();
        }
    }
}
