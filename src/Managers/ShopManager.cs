using UnityEngine;
using System;
using System.Globalization;
using Game.Utils;

namespace Game.Managers
{
    /// <summary>
    /// Unlocks and selects the three variants of each item: NORMAL is always owned, AD is owned
    /// for a while after a watched shop video, INAPP once bought. Unlocks live in PlayerPrefs, the
    /// selection in InventoryManager.
    /// </summary>
    public class ShopManager : Singleton<ShopManager>
    {
        /// <summary>
        /// The store id of an item is this prefix plus its InApps.Ids name, as InAppsManager
        /// registers it.
        /// </summary>
        const string PRODUCT_ID_PREFIX = "com.om.fps.soldier.sniper.strike.";

        /// <summary>
        /// How long a watched shop video unlocks the AD variant.
        /// </summary>
        [SerializeField]
        float _adUnlockMinutes = 30;

        public bool NoAds { get { return PlayerPrefs.GetInt(GlobalConstants.Persistence.NoAds) == 1; } }

        #region Shop
        /// <summary>
        /// NORMAL is selected at once. AD is selected if its unlock still runs, else the shop video
        /// is offered and, once watched, unlocks and selects it. INAPP is selected if bought, else
        /// the product is bought and, on success, unlocked and selected.
        /// </summary>
        public void Buy(ItemType type, ItemUnlockType unlock)
        {
            if (CheckBought(type, unlock, true))
            {
                return;
            }

            switch (unlock)
            {
                case ItemUnlockType.AD:
                    AdsManager.Instance.ShowShopVideo((watched) => {
                        if (watched)
                        {
                            UnlockAdItem(type);
                            Select(type, ItemUnlockType.AD);
                        }
                    });
                    break;
                case ItemUnlockType.INAPP:
                    InAppsManager.Instance.BuyProduct(GetProductId(type), (productId) => {
                        UnlockInAppItem(productId);
                        Select(GetItemType(productId), ItemUnlockType.INAPP);
                    });
                    break;
            }
        }

        /// <summary>
        /// Whether the variant is owned: NORMAL always, AD while its unlock runs, INAPP once
        /// bought. With select, an owned variant is also selected. A selected AD variant whose
        /// unlock no longer runs falls back to NORMAL.
        /// </summary>
        public bool CheckBought(ItemType type, ItemUnlockType unlock, bool select)
        {
            bool bought = false;
            switch (unlock)
            {
                case ItemUnlockType.NORMAL:
                    bought = true;
                    break;
                case ItemUnlockType.AD:
                    bought = PlayerPrefs.GetInt(GetAdLockKey(type), 0) == 1 && DateTime.Now < GetLockDate(type);
                    if (!bought && IsSelected(type, ItemUnlockType.AD))
                    {
                        Select(type, ItemUnlockType.NORMAL);
                    }
                    break;
                case ItemUnlockType.INAPP:
                    bought = PlayerPrefs.GetInt(GetInAppLockKey(type), 0) == 1;
                    break;
            }

            if (bought && select)
            {
                Select(type, unlock);
            }
            return bought;
        }

        /// <summary>
        /// Time left of the AD unlock as minutes:seconds, for example "29:59"; "00:00" when it does
        /// not run.
        /// </summary>
        public string GetTimeLeft(ItemType type)
        {
            int seconds = 0;
            if (CheckBought(type, ItemUnlockType.AD, false))
            {
                seconds = (int)Math.Ceiling((GetLockDate(type) - DateTime.Now).TotalSeconds);
            }
            return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }

        /// <summary>
        /// Locks the AD unlocks whose time ran out; CheckBought moves a selected one back to NORMAL.
        /// </summary>
        public void CheckUnlockTime()
        {
            foreach (ItemType type in Enum.GetValues(typeof(ItemType)))
            {
                if (!CheckBought(type, ItemUnlockType.AD, false))
                {
                    PlayerPrefs.SetInt(GetAdLockKey(type), 0);
                }
            }
            PlayerPrefs.Save();
        }

        public void UnlockInAppItem(string productId)
        {
            PlayerPrefs.SetInt(GetInAppLockKey(GetItemType(productId)), 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Locks the INAPP variant again. An item whose INAPP variant was selected falls back to
        /// NORMAL.
        /// </summary>
        public void TryRefund(string productId)
        {
            ItemType type = GetItemType(productId);
            PlayerPrefs.SetInt(GetInAppLockKey(type), 0);
            PlayerPrefs.Save();
            if (IsSelected(type, ItemUnlockType.INAPP))
            {
                Select(type, ItemUnlockType.NORMAL);
            }
        }
        #endregion

        #region Unlocks
        void UnlockAdItem(ItemType type)
        {
            PlayerPrefs.SetInt(GetAdLockKey(type), 1);
            PlayerPrefs.SetString(GetLockDateKey(type), DateTime.Now.AddMinutes(_adUnlockMinutes).ToString("o"));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The end of the AD unlock, DateTime.MinValue when there never was one.
        /// </summary>
        DateTime GetLockDate(ItemType type)
        {
            string date = PlayerPrefs.GetString(GetLockDateKey(type), string.Empty);
            return string.IsNullOrEmpty(date) ? DateTime.MinValue : DateTime.Parse(date, null, DateTimeStyles.RoundtripKind);
        }

        string GetAdLockKey(ItemType type)
        {
            return GlobalConstants.Persistence.ItemLockPrefix + type + GlobalConstants.Persistence.ItemLockADModifier;
        }

        string GetInAppLockKey(ItemType type)
        {
            return GlobalConstants.Persistence.ItemLockPrefix + type + GlobalConstants.Persistence.ItemLockInAppModifier;
        }

        string GetLockDateKey(ItemType type)
        {
            switch (type)
            {
                case ItemType.WEAPON:
                    return GlobalConstants.Persistence.NextWeaponLockDate;
                case ItemType.GRENADES:
                    return GlobalConstants.Persistence.NextGrenadesLockDate;
                case ItemType.HEALTH:
                    return GlobalConstants.Persistence.NextHealthLockDate;
                default:
                    return GlobalConstants.Persistence.NextArmorLockDate;
            }
        }

        string GetProductId(ItemType type)
        {
            return PRODUCT_ID_PREFIX + (InApps.Ids)type;
        }

        ItemType GetItemType(string productId)
        {
            return (ItemType)Enum.Parse(typeof(InApps.Ids), productId.Substring(PRODUCT_ID_PREFIX.Length));
        }
        #endregion

        #region Selection
        void Select(ItemType type, ItemUnlockType unlock)
        {
            switch (type)
            {
                case ItemType.WEAPON:
                    InventoryManager.Instance.SelectWeapon(unlock);
                    break;
                case ItemType.GRENADES:
                    InventoryManager.Instance.SelectGrenades(unlock);
                    break;
                case ItemType.HEALTH:
                    InventoryManager.Instance.SelectHealth(unlock);
                    break;
                case ItemType.ARMOR:
                    InventoryManager.Instance.SelectArmor(unlock);
                    break;
            }
        }

        bool IsSelected(ItemType type, ItemUnlockType unlock)
        {
            InventoryManager inventory = InventoryManager.Instance;
            switch (type)
            {
                case ItemType.WEAPON:
                    return inventory.SelectedWeapon == Variant(unlock, inventory.WeaponNormal, inventory.WeaponAd, inventory.WeaponInApp);
                case ItemType.GRENADES:
                    return inventory.SelectedGrenades == Variant(unlock, inventory.GrenadesNormal, inventory.GrenadesAd, inventory.GrenadesInApp);
                case ItemType.HEALTH:
                    return inventory.SelectedHealth == Variant(unlock, inventory.HealthNormal, inventory.HealthAd, inventory.HealthInApp);
                default:
                    return inventory.SelectedArmor == Variant(unlock, inventory.ArmorNormal, inventory.ArmorAd, inventory.ArmorInApp);
            }
        }

        static T Variant<T>(ItemUnlockType unlock, T normal, T ad, T inApp)
        {
            switch (unlock)
            {
                case ItemUnlockType.AD:
                    return ad;
                case ItemUnlockType.INAPP:
                    return inApp;
                default:
                    return normal;
            }
        }
        #endregion
    }
}
