/*
 * Drives the second store screen, where health and armor can each be bought in three ways: normal,
 * ad-unlocked or in-app purchase. Start wires every button to a handler that plays the button
 * sound and then either calls ShopManager.Buy or asks ScreenManager for another screen. Show and
 * the per-frame Update both call UpdateValues, which reads InventoryManager for the current
 * selection and ShopManager for purchase state, then toggles the matching view objects. The screen
 * holds no purchase state of its own; everything it shows is read back from the managers.
 */
using UnityEngine;
using Game.Managers;
using Game.Utils;
using UnityEngine.UI;

namespace Game.UI
{
    public class Store2ScreenController : ScreenController 
    {
        /// <summary>
        /// Each item has one selection image per unlock type, an ad column that shows either the ad
        /// icon or the timer text, and an in-app column that shows either the store price or the OK
        /// text.
        /// </summary>
        [Header("View")]
        [SerializeField] Image _buyNormalHealthSelected;
        [SerializeField] Image _buyAdHealthSelected;
        [SerializeField] Image _buyInAppHealthSelected;
        [SerializeField] GameObject _buyAdHealthAdIcon;
        [SerializeField] Text _buyAdHealthText;
        [SerializeField] Text _buyInAppHealthPrice;
        [SerializeField] GameObject _buyInAppHealthOKText;
        [SerializeField] Image _buyNormalArmorSelected;
        [SerializeField] Image _buyAdArmorSelected;
        [SerializeField] Image _buyInAppArmorSelected;
        [SerializeField] GameObject _buyAdArmorAdIcon;
        [SerializeField] Text _buyAdArmorText;
        [SerializeField] Text _buyInAppArmorPrice;
        [SerializeField] GameObject _buyInAppArmorOKText;


        /// <summary>
        /// Every handler here is subscribed once in Start and maps to exactly one method below.
        /// </summary>
        [Header("Handlers")]
        [SerializeField] ButtonHandler _back;
        [SerializeField] ButtonHandler _continue;
        [SerializeField] ButtonHandler _buyNormalHealth;
        [SerializeField] ButtonHandler _buyAdHealth;
        [SerializeField] ButtonHandler _buyInAppHealth;
        [SerializeField] ButtonHandler _buyNormalArmor;
        [SerializeField] ButtonHandler _buyAdArmor;
        [SerializeField] ButtonHandler _buyInAppArmor;

        void Start() {
            // Init Handlers
            _back.OnButtonDown += OnBackDown;
            _continue.OnButtonDown += OnContinueDown;
            _buyNormalHealth.OnButtonDown += OnBuyNormalHealth;
            _buyAdHealth.OnButtonDown += OnBuyAdHealth;
            _buyInAppHealth.OnButtonDown += OnBuyInAppHealth;
            _buyNormalArmor.OnButtonDown += OnBuyNormalArmor;
            _buyAdArmor.OnButtonDown += OnBuyAdArmor;
            _buyInAppArmor.OnButtonDown += OnBuyInAppArmor;
        }

        // ScreenController Overrides ////////////////////////////////////////////

        public override void Show() {
            // Base Show runs first, and the values are refreshed right after it, so the screen is
            // already current in the frame it appears.
            base.Show();

            // Updates
            UpdateValues();
        }

        public override void Hide() {
            base.Hide();
        }

        /// <summary>
        /// Refreshing every frame keeps the selection marks, the timer text and the price in step
        /// with purchases without needing callbacks from the managers.
        /// </summary>
        void Update() {
            UpdateValues();
        }

        /// <summary>
        /// Selection marks are set before purchase state; the two groups touch different objects,
        /// so the order does not change the result.
        /// </summary>
        public override void UpdateValues() {
            UpdateHealth();
            UpdateArmor();
            UpdateHealthBought();
            UpdateArmorBought();
        }

        void UpdateHealth() {
            // SelectedHealth is compared against the three health entries, and only the matching
            // selection image is enabled. If it matches none of them, all three images keep their
            // previous state.
            if(InventoryManager.Instance.SelectedHealth == InventoryManager.Instance.HealthNormal) {
                _buyNormalHealthSelected.gameObject.SetActive(true);
                _buyAdHealthSelected.gameObject.SetActive(false);
                _buyInAppHealthSelected.gameObject.SetActive(false);
            }
            else if(InventoryManager.Instance.SelectedHealth == InventoryManager.Instance.HealthAd) {
                _buyNormalHealthSelected.gameObject.SetActive(false);
                _buyAdHealthSelected.gameObject.SetActive(true);
                _buyInAppHealthSelected.gameObject.SetActive(false);
            }
            else if(InventoryManager.Instance.SelectedHealth == InventoryManager.Instance.HealthInApp) {
                _buyNormalHealthSelected.gameObject.SetActive(false);
                _buyAdHealthSelected.gameObject.SetActive(false);
                _buyInAppHealthSelected.gameObject.SetActive(true);
            }
        }

        void UpdateArmor() {
            // Same three-way choice as UpdateHealth, using the armor entries and armor images.
            if(InventoryManager.Instance.SelectedArmor == InventoryManager.Instance.ArmorNormal) {
                _buyNormalArmorSelected.gameObject.SetActive(true);
                _buyAdArmorSelected.gameObject.SetActive(false);
                _buyInAppArmorSelected.gameObject.SetActive(false);
            }
            else if(InventoryManager.Instance.SelectedArmor == InventoryManager.Instance.ArmorAd) {
                _buyNormalArmorSelected.gameObject.SetActive(false);
                _buyAdArmorSelected.gameObject.SetActive(true);
                _buyInAppArmorSelected.gameObject.SetActive(false);
            }
            else if(InventoryManager.Instance.SelectedArmor == InventoryManager.Instance.ArmorInApp) {
                _buyNormalArmorSelected.gameObject.SetActive(false);
                _buyAdArmorSelected.gameObject.SetActive(false);
                _buyInAppArmorSelected.gameObject.SetActive(true);
            }
        }

        void UpdateHealthBought() {
            // With the third argument false, an unbought ad unlock shows the ad icon and hides the
            // timer text; once it is bought, the icon is hidden and the timer text is shown
            // instead.
            if(ShopManager.Instance.CheckBought(ItemType.HEALTH, ItemUnlockType.AD, false) == false) {
                _buyAdHealthAdIcon.SetActive(true);
                _buyAdHealthText.gameObject.SetActive(false);
            }
            else {
                _buyAdHealthAdIcon.SetActive(false);
                _buyAdHealthText.gameObject.SetActive(true);
            }

            if(ShopManager.Instance.CheckBought(ItemType.HEALTH, ItemUnlockType.INAPP, false) == false) {
                // The product id is the fixed prefix joined with InApps.Ids.health1, and the same
                // id is used for both lookups. The label is the currency symbol followed by the
                // price, so a symbol "$" and price "0.99" give "$0.99".
                _buyInAppHealthPrice.text = InAppsManager.Instance.GetProductCurrencySymbol("com.om.fps.soldier.sniper.strike."+InApps.Ids.health1) + InAppsManager.Instance.GetPrice("com.om.fps.soldier.sniper.strike."+InApps.Ids.health1);
                _buyInAppHealthPrice.gameObject.SetActive(true);
                _buyInAppHealthOKText.SetActive(false);
            }
            else {
                // After the in-app health is bought, the price label is hidden and the OK text
                // replaces it.
                _buyInAppHealthPrice.gameObject.SetActive(false);
                _buyInAppHealthOKText.SetActive(true);
            }

            // The timer text is written on every call, even while it is hidden, so it is already
            // current when the ad unlock flips it on.
            _buyAdHealthText.text = ShopManager.Instance.GetTimeLeft(ItemType.HEALTH);
        }

        void UpdateArmorBought() {
            // Mirrors UpdateHealthBought for armor: the ad icon or timer text first, then the
            // price or OK text.
            if(ShopManager.Instance.CheckBought(ItemType.ARMOR, ItemUnlockType.AD, false) == false) {
                _buyAdArmorAdIcon.SetActive(true);
                _buyAdArmorText.gameObject.SetActive(false);
            }
            else {
                _buyAdArmorAdIcon.SetActive(false);
                _buyAdArmorText.gameObject.SetActive(true);
            }

            if(ShopManager.Instance.CheckBought(ItemType.ARMOR, ItemUnlockType.INAPP, false) == false) {
                // Built like the health price, but from InApps.Ids.armor1.
                _buyInAppArmorPrice.text = InAppsManager.Instance.GetProductCurrencySymbol("com.om.fps.soldier.sniper.strike."+InApps.Ids.armor1) + InAppsManager.Instance.GetPrice("com.om.fps.soldier.sniper.strike."+InApps.Ids.armor1);
                _buyInAppArmorPrice.gameObject.SetActive(true);
                _buyInAppArmorOKText.SetActive(false);
            }
            else {
                _buyInAppArmorPrice.gameObject.SetActive(false);
                _buyInAppArmorOKText.SetActive(true);
            }

            // Set on every call, just like the health timer.
            _buyAdArmorText.text = ShopManager.Instance.GetTimeLeft(ItemType.ARMOR);
        }

        void OnBackDown() {
            // The button sound is played before the screen change is handed to ExecuteDelay with
            // 0.1f, so the two are not issued at the same moment.
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            Singleton<UtilsManager>.Instance.ExecuteDelay(ScreenManager.Instance.ChangeScreen<Store1ScreenController>, 0.1f);
        }

        void OnContinueDown() {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            // Continue asks ChangeScreen for two types at once, the gameplay screen and the HUD,
            // and passes it through the same 0.1f ExecuteDelay as Back.
            Singleton<UtilsManager>.Instance.ExecuteDelay(ScreenManager.Instance.ChangeScreen<GameplayScreenController, HUDScreenController>, 0.1f);
        }

        void OnBuyNormalHealth() {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            // The buy handlers do not refresh the view themselves; the next Update call picks up
            // whatever ShopManager and InventoryManager now report.
            ShopManager.Instance.Buy(ItemType.HEALTH, ItemUnlockType.NORMAL);
        }

        void OnBuyAdHealth() {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.HEALTH, ItemUnlockType.AD);
        }

        void OnBuyInAppHealth() {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.HEALTH, ItemUnlockType.INAPP);
        }

        void OnBuyNormalArmor() {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.ARMOR, ItemUnlockType.NORMAL);
        }

        void OnBuyAdArmor() {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.ARMOR, ItemUnlockType.AD);
        }

        void OnBuyInAppArmor() {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.ARMOR, ItemUnlockType.INAPP);
        }
    }
}
