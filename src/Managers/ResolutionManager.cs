using UnityEngine;
using System;
using Game.Utils;

namespace Game.Managers
{
    /// <summary>
    /// Tells which of the configured devices the screen belongs to, in either orientation.
    /// </summary>
    public class ResolutionManager : Singleton<ResolutionManager>
    {
        [Serializable]
        public class Device
        {
            public string name;
            public int width;
            public int height;
        }

        [SerializeField]
        Device[] _devices;

        #region Devices
        /// <summary>
        /// The first device whose resolution is the screen's, or null when none is.
        /// </summary>
        public Device GetDevice()
        {
            for (int i = 0; i < _devices.Length; i++)
            {
                if ((_devices[i].width == Screen.width && _devices[i].height == Screen.height) ||
                    (_devices[i].width == Screen.height && _devices[i].height == Screen.width))
                {
                    return _devices[i];
                }
            }
            return null;
        }
        #endregion
    }
}
