using UnityEngine;
using Game.Utils;

namespace Game.Managers
{
    /// <summary>
    /// The screens are the ScreenController components under this object, shown or inactive.
    /// Every screen shown through here is reported to analytics.
    /// </summary>
    public class ScreenManager : Singleton<ScreenManager>
    {
        ScreenController[] _screens;

        #region Awake
        private void Awake()
        {
            base.Awake();
            _screens = GetComponentsInChildren<ScreenController>(true);
        }
        #endregion

        #region Screens
        public T Get<T>() where T : ScreenController
        {
            for (int i = 0; i < _screens.Length; i++)
            {
                if (_screens[i] is T)
                {
                    return (T)_screens[i];
                }
            }
            return null;
        }

        public void Show<T>() where T : ScreenController
        {
            Show(Get<T>());
        }

        public void Hide<T>() where T : ScreenController
        {
            Get<T>().Hide();
        }

        /// <summary>
        /// Hides every shown screen, then shows T.
        /// </summary>
        public void ChangeScreen<T>() where T : ScreenController
        {
            HideAll();
            Show<T>();
        }

        /// <summary>
        /// Hides every shown screen, then shows T1 and T2, in that order.
        /// </summary>
        public void ChangeScreen<T1, T2>() where T1 : ScreenController where T2 : ScreenController
        {
            HideAll();
            Show<T1>();
            Show<T2>();
        }

        void Show(ScreenController screen)
        {
            screen.Show();
            AnalyticsManager.Instance.SendScreen(screen.Name());
        }

        void HideAll()
        {
            for (int i = 0; i < _screens.Length; i++)
            {
                if (_screens[i].IsShowing)
                {
                    _screens[i].Hide();
                }
            }
        }
        #endregion
    }
}
