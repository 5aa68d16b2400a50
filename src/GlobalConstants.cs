/*
 * Central constants in nested static classes: animator parameter and state names, reload
 * durations, persistence keys, input axis names and audio keys. Fields are static readonly rather
 * than const, so their values are read at runtime rather than copied into calling code.
 */
using UnityEngine;
namespace Game {
    public class GlobalConstants {
        public static class Animations {
            public static class Player {
                public static class Params {
                    public static readonly string Shooting = "shooting";
                    public static readonly string Reloading = "reloading";

                }
                public static class Names {
                    /// <summary>
                    /// State names differ from the parameter names above; the idle state, for
                    /// example, is "Stand". The two sets cannot be swapped for each other.
                    /// </summary>
                    public static readonly string Idle = "Stand";
                    public static readonly string Shooting = "ShootGun";
                    public static readonly string ReloadIN = "StartReloading";
                    public static readonly string ReloadOUT = "FinishRealoading";
                }
                /// <summary>
                /// These are fixed numbers and are not read from any clip, so they must be updated
                /// by hand if the reload animations change length.
                /// </summary>
                public static class Duration {
                    public static readonly float ReloadINDuration = 0.667f;
                    public static readonly float ReloadOUTDuration = 0.650f;

                }
            }
            /// <summary>
            /// Enemy parameter and state names differ only in case, such as "death" and "Death", so
            /// using the wrong set yields a different string.
            /// </summary>
            public static class Enemy {
                public static class Params {
                    public static readonly string Attacking = "attacking";
                    public static readonly string Stun = "stun";
                    public static readonly string Death = "death";
                }
                public static class Names {
                    public static readonly string Run = "Run";
                    public static readonly string Stun = "Stun";
                    public static readonly string Attacking = "Attacking";
                    public static readonly string Death = "Death";
                }
            }
        }
        public static class Persistence {
            public static readonly string TutorialDone = "TutorialDone";
            public static readonly string ItemLockPrefix = "ItemLock";
            public static readonly string ItemLockADModifier = "AD";
            public static readonly string ItemLockInAppModifier = "InApp";
            public static readonly string NextWeaponLockDate = "WeaponUnlockDate";
            public static readonly string NextGrenadesLockDate = "GrenadesUnlockDate";
            public static readonly string NextHealthLockDate = "HealthUnlockDate";
            public static readonly string NextArmorLockDate = "ArmorUnlockDate";
            public static readonly string NoAds = "NoAds";
            public static readonly string Score = "Score";
            public static readonly string MaxNumberEnemies = "MaxNumberEnemies";
            public static readonly string ConnectionAttemps = "ConnectionAttemps";
            public static readonly string Connected = "Connected";
        }
        public static class Player {
            /// <summary>
            /// These are the default axis names of Unity's Input Manager.
            /// </summary>
            public static readonly string XAxesName = "Horizontal";
            public static readonly string YAxesName = "Vertical";
        }
        public static class Audio {
            public static readonly string Main = "main";
            public static readonly string Button = "button";
            public static readonly string Explosion = "explosion";
            public static readonly string Reload = "reload";
            public static readonly string Bullet = "bullet";
            /// <summary>
            /// EnemyController passes RobotDeath to AudioManager.PlayExtern when an enemy dies.
            /// </summary>
            public static readonly string RobotDeath = "robotDeath";            

        }
    }
}
