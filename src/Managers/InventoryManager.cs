/*
 * Holds configured stats for four item categories (weapon, grenades, health and armor), each in
 * three variants keyed by ItemUnlockType: normal, ad and in-app. The Select methods record which
 * variant is active per category. The Selected properties resolve that choice to the matching
 * configured data object on every read. Nothing here checks whether a variant has been unlocked;
 * callers choose the type.
 */
using UnityEngine;
using Game.Utils;
using System;
using Game.Player;

namespace Game.Managers
{
    public class InventoryManager : Singleton<InventoryManager>
    {
        /// <summary>
        /// Per-variant weapon settings filled in from the inspector. The initializers are only
        /// defaults for new instances, and serialized values replace them. The properties are
        /// read-only, so other code cannot change the configuration at runtime.
        /// </summary>
        [Serializable]
        public class WeaponData
        {
            [SerializeField]
            CanonWeaponController _graphics;
            [SerializeField]
            Sprite _sprite;
            [SerializeField]
            int _maxBullets = 50;
            [SerializeField]
            float _reloadTime = 2;
            [SerializeField]
            float _DPS = 10;
            [SerializeField]
            float _damage = 10;

            public CanonWeaponController Graphics { get { return _graphics; } }
            public Sprite Sprite { get { return _sprite; } }
            public int MaxBullets { get { return _maxBullets; } }
            public float ReloadTime { get { return _reloadTime; } }
            public float DPS { get { return _DPS; } }
            public float Damage { get { return _damage; } }
        };

        /// <summary>
        /// Grenade variant settings; only the sprite and the cooldown in seconds are configurable.
        /// </summary>
        [Serializable]
        public class GrenadesData
        {
            [SerializeField]
            Sprite _sprite;
            [SerializeField]
            float _secondsCoolDown = 10;

            public Sprite Sprite { get { return _sprite; } }
            public float SecondsCoolDown { get { return _secondsCoolDown; } }
        };

        /// <summary>
        /// The life value for a health variant, 100 unless set in the inspector.
        /// </summary>
        [Serializable]
        public class HealthData
        {
            [SerializeField]
            float _life = 100;

            public float Life { get { return _life; } }
        }

        /// <summary>
        /// The armor value for an armor variant, 100 unless set in the inspector.
        /// </summary>
        [Serializable]
        public class ArmorData
        {
            [SerializeField]
            float _armor = 100;

            public float Armor { get { return _armor; } }
        }

        /// <summary>
        /// Three serialized instances per category, one for each ItemUnlockType value. Header only
        /// groups them in the inspector.
        /// </summary>
        [Header("Weapon Data")]
        [SerializeField]
        WeaponData _weaponNormal;
        [SerializeField]
        WeaponData _weaponAd;
        [SerializeField]
        WeaponData _weaponInApp;

        [SerializeField]
        [Header("Grenades Data")]
        GrenadesData _grenadesNormal;
        [SerializeField]
        GrenadesData _grenadesAd;
        [SerializeField]
        GrenadesData _grenadesInApp;

        [SerializeField]
        [Header("Health Data")]
        HealthData _healthNormal;
        [SerializeField]
        HealthData _healthAd;
        [SerializeField]
        HealthData _healthInApp;

        [Header("Armor Data")]
        [SerializeField]
        ArmorData _armorNormal;
        [SerializeField]
        ArmorData _armorAd;
        [SerializeField]
        ArmorData _armorInApp;

        /// <summary>
        /// The active variant per category. Until a Select method runs, each holds the enum's
        /// default value, so the Selected properties start out on whichever variant that maps to.
        /// </summary>
        ItemUnlockType _selectedWeapon;
        ItemUnlockType _selectedGrenades;
        ItemUnlockType _selectedHealth;
        ItemUnlockType _selectedArmor;

        /// <summary>
        /// Direct access to every variant, independent of the current selection.
        /// </summary>
        public WeaponData WeaponNormal { get { return _weaponNormal; } }
        public WeaponData WeaponAd { get { return _weaponAd; } }
        public WeaponData WeaponInApp { get { return _weaponInApp; } }
        public GrenadesData GrenadesNormal { get { return _grenadesNormal; } }
        public GrenadesData GrenadesAd { get { return _grenadesAd; } }
        public GrenadesData GrenadesInApp { get { return _grenadesInApp; } }
        public HealthData HealthNormal { get { return _healthNormal; } }
        public HealthData HealthAd { get { return _healthAd; } }
        public HealthData HealthInApp { get { return _healthInApp; } }
        public ArmorData ArmorNormal { get { return _armorNormal; } }
        public ArmorData ArmorAd { get { return _armorAd; } }
        public ArmorData ArmorInApp { get { return _armorInApp; } }

        public WeaponData SelectedWeapon
        {
            get
            {
                // Maps the stored type to its configured weapon. A type outside NORMAL, AD and
                // INAPP falls through to null, so callers reading stats should expect null.
                switch (_selectedWeapon)
                {
                    case ItemUnlockType.NORMAL:
                        return _weaponNormal;
                    case ItemUnlockType.AD:
                        return _weaponAd;
                    case ItemUnlockType.INAPP:
                        return _weaponInApp;
                }
                return null;
            }
        }

        public GrenadesData SelectedGrenades
        {
            get
            {
                // Same mapping as SelectedWeapon, applied to the grenade variants.
                switch (_selectedGrenades)
                {
                    case ItemUnlockType.NORMAL:
                        return _grenadesNormal;
                    case ItemUnlockType.AD:
                        return _grenadesAd;
                    case ItemUnlockType.INAPP:
                        return _grenadesInApp;
                }
                return null;
            }
        }

        public HealthData SelectedHealth
        {
            get
            {
                switch (_selectedHealth)
                {
                    case ItemUnlockType.NORMAL:
                        return _healthNormal;
                    case ItemUnlockType.AD:
                        return _healthAd;
                    case ItemUnlockType.INAPP:
                        return _healthInApp;
                }
                return null;
            }
        }

        public ArmorData SelectedArmor
        {
            get
            {
                // Same mapping again for armor; like the others it returns null for an unmatched
                // type.
                switch (_selectedArmor)
                {
                    case ItemUnlockType.NORMAL:
                        return _armorNormal;
                    case ItemUnlockType.AD:
                        return _armorAd;
                    case ItemUnlockType.INAPP:
                        return _armorInApp;
                }
                return null;
            }
        }

        /// <summary>
        /// Declaring Awake here hides the base class's Awake, so the explicit base call is what
        /// keeps the Singleton setup running.
        /// </summary>
        void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Only records the choice. Stats are looked up through SelectedWeapon on each read, so a
        /// later change to the selection takes effect on the next read.
        /// </summary>
        public void SelectWeapon(ItemUnlockType itemType)
        {
            _selectedWeapon = itemType;
        }

        public void SelectGrenades(ItemUnlockType itemType)
        {
            _selectedGrenades = itemType;
        }

        public void SelectHealth(ItemUnlockType itemType)
        {
            _selectedHealth = itemType;
        }

        public void SelectArmor(ItemUnlockType itemType)
        {
            _selectedArmor = itemType;
        }
    }
}
