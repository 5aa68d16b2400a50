/*
 * Store screen for picking one of three variants (normal, ad-unlocked, in-app purchase) of a
 * weapon and of grenades. Each purchase button plays a click sound and passes a Buy request to
 * ShopManager, and the screen never changes inventory itself. Show and Update both call
 * UpdateValues. It re-reads the current selection from InventoryManager and the unlock state from
 * ShopManager, so highlights, ad icons, countdown text and prices follow changes that finish after
 * the button press. Continue moves on to Store2ScreenController, and Settings opens the settings
 * screen through ScreenManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Utils;
using Game.Managers;

namespace Game.UI {
public class Store1ScreenController : ScreenController {

	#region Editor

	[Header("Handlers")]
	[SerializeField]
	private ButtonHandler _continue = null;
	[SerializeField]
	private ButtonHandler _settings = null;
	[SerializeField]
	private ButtonHandler _buyNormalWeapon = null;
	[SerializeField]
	private ButtonHandler _buyAdWeapon = null;
	[SerializeField]
	private ButtonHandler _buyInAppWeapon = null;
	[SerializeField]
	private ButtonHandler _buyNormalGrenades = null;
	[SerializeField]
	private ButtonHandler _buyAdGrenades = null;
	[SerializeField]
	private ButtonHandler _buyInAppGrenades = null;
	/// <summary>
	/// Start deactivates both of these buttons, so they are not visible on this screen.
	/// </summary>
	[Header("Debug Handlers")]
	[SerializeField]
	private ButtonHandler _heyzapSuite = null;
	[SerializeField]
	private ButtonHandler _crash = null;
	[Header("View")]
	[SerializeField]
	private Image _buyNormalWeaponSelected = null;
	[SerializeField]
	private Image _buyAdWeaponSelected = null;
	[SerializeField]
	private Image _buyInAppWeaponSelected = null;
	[SerializeField]
	private GameObject _buyAdWeaponAdIcon = null;
	[SerializeField]
	private Text _buyAdWeaponText = null;
	[SerializeField]
	private Text _buyInAppWeaponPrice = null;
	[SerializeField]
	private GameObject _buyInAppWeaponOKText = null;
	[SerializeField]
	private Image _buyNormalGrenadesSelected = null;
	[SerializeField]
	private Image _buyAdGrenadesSelected = null;
	[SerializeField]
	private Image _buyInAppGrenadesSelected = null;
	[SerializeField]
	private GameObject _buyAdGrenadesAdIcon = null;
	[SerializeField]
	private Text _buyAdGrenadesText = null;
	[SerializeField]
	private Text _buyInAppGrenadesPrice = null;
	[SerializeField]
	private GameObject _buyInAppGrenadesOKText = null;

	#endregion

	#region Methods

	/// <summary>
	/// Each purchase and navigation button is attached once here. The two debug buttons are
	/// switched off.
	/// </summary>
	private void Start () {
		_continue.OnButtonDown += OnContinueDown;
		_settings.OnButtonDown += OnSettingsDown;
		_buyNormalWeapon.OnButtonDown += OnBuyNormalWeapon;
		_buyAdWeapon.OnButtonDown += OnBuyAdWeapon;
		_buyInAppWeapon.OnButtonDown += OnBuyInAppWeapon;
		_buyNormalGrenades.OnButtonDown += OnBuyNormalGrenades;
		_buyAdGrenades.OnButtonDown += OnBuyAdGrenades;
		_buyInAppGrenades.OnButtonDown += OnBuyInAppGrenades;
		_heyzapSuite.gameObject.SetActive (false);
		_crash.gameObject.SetActive (false);
	}

	/// <summary>
	/// Refreshing right after base.Show means the first visible frame already shows the current
	/// selection and prices, not values left over from the last time the screen was shown.
	/// </summary>
	public override void Show () {
		base.Show ();
		UpdateValues ();
	}

	public override void Hide () {
		base.Hide ();
	}

	/// <summary>
	/// The per-frame refresh is what advances the ad countdown text and picks up purchases that
	/// complete while the screen is open.
	/// </summary>
	private void Update () {
		UpdateValues ();
	}

	public override void UpdateValues () {
		UpdateWeapon ();
		UpdateGrenades ();
		UpdateWeaponBought ();
		UpdateGrenadesBought ();
	}

	/// <summary>
	/// Turns on exactly one of the three selection images. If SelectedWeapon matches none of the
	/// three weapons, no branch runs and the images keep the active states they already had.
	/// </summary>
	private void UpdateWeapon () {
		if (InventoryManager.Instance.SelectedWeapon == InventoryManager.Instance.WeaponNormal) {
			_buyNormalWeaponSelected.gameObject.SetActive (true);
			_buyAdWeaponSelected.gameObject.SetActive (false);
			_buyInAppWeaponSelected.gameObject.SetActive (false);
		} else if (InventoryManager.Instance.SelectedWeapon == InventoryManager.Instance.WeaponAd) {
			_buyNormalWeaponSelected.gameObject.SetActive (false);
			_buyAdWeaponSelected.gameObject.SetActive (true);
			_buyInAppWeaponSelected.gameObject.SetActive (false);
		} else if (InventoryManager.Instance.SelectedWeapon == InventoryManager.Instance.WeaponInApp) {
			_buyNormalWeaponSelected.gameObject.SetActive (false);
			_buyAdWeaponSelected.gameObject.SetActive (false);
			_buyInAppWeaponSelected.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Same rule as UpdateWeapon, applied to the grenade selection images.
	/// </summary>
	private void UpdateGrenades () {
		if (InventoryManager.Instance.SelectedGrenades == InventoryManager.Instance.GrenadesNormal) {
			_buyNormalGrenadesSelected.gameObject.SetActive (true);
			_buyAdGrenadesSelected.gameObject.SetActive (false);
			_buyInAppGrenadesSelected.gameObject.SetActive (false);
		} else if (InventoryManager.Instance.SelectedGrenades == InventoryManager.Instance.GrenadesAd) {
			_buyNormalGrenadesSelected.gameObject.SetActive (false);
			_buyAdGrenadesSelected.gameObject.SetActive (true);
			_buyInAppGrenadesSelected.gameObject.SetActive (false);
		} else if (InventoryManager.Instance.SelectedGrenades == InventoryManager.Instance.GrenadesInApp) {
			_buyNormalGrenadesSelected.gameObject.SetActive (false);
			_buyAdGrenadesSelected.gameObject.SetActive (false);
			_buyInAppGrenadesSelected.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// For the ad variant, while CheckBought is false the ad icon is shown in place of the text.
	/// Once it is true, the text is shown, and it holds ShopManager's time-left string.
	/// </summary>
	private void UpdateWeaponBought () {
		if (!ShopManager.Instance.CheckBought (ItemType.WEAPON, ItemUnlockType.AD, false)) {
			_buyAdWeaponAdIcon.SetActive (true);
			_buyAdWeaponText.gameObject.SetActive (false);
		} else {
			_buyAdWeaponAdIcon.SetActive (false);
			_buyAdWeaponText.gameObject.SetActive (true);
		}
		// For the in-app variant, a price label is shown until CheckBought reports it bought, and
		// after that the OK marker is shown instead.
		if (!ShopManager.Instance.CheckBought (ItemType.WEAPON, ItemUnlockType.INAPP, false)) {
			// The label is the currency symbol followed by the price, both looked up with the same
			// full product identifier. For example, if the symbol is "$" and the price is 0.99,
			// the label reads "$0.99".
			_buyInAppWeaponPrice.text = InAppsManager.Instance.GetProductCurrencySymbol ("com.om.fps.soldier.sniper.strike." + InApps.Ids.weapon1) + InAppsManager.Instance.GetPrice ("com.om.fps.soldier.sniper.strike." + InApps.Ids.weapon1);
			_buyInAppWeaponPrice.gameObject.SetActive (true);
			_buyInAppWeaponOKText.SetActive (false);
		} else {
			_buyInAppWeaponPrice.gameObject.SetActive (false);
			_buyInAppWeaponOKText.SetActive (true);
		}
		// This is written on every call, even while the text is hidden, so it is already current
		// when the ad unlock makes it visible.
		_buyAdWeaponText.text = ShopManager.Instance.GetTimeLeft (ItemType.WEAPON);
	}

	/// <summary>
	/// Same logic as UpdateWeaponBought, applied to the grenade buttons and the grenades product
	/// identifier.
	/// </summary>
	private void UpdateGrenadesBought () {
		if (!ShopManager.Instance.CheckBought (ItemType.GRENADES, ItemUnlockType.AD, false)) {
			_buyAdGrenadesAdIcon.SetActive (true);
			_buyAdGrenadesText.gameObject.SetActive (false);
		} else {
			_buyAdGrenadesAdIcon.SetActive (false);
			_buyAdGrenadesText.gameObject.SetActive (true);
		}
		if (!ShopManager.Instance.CheckBought (ItemType.GRENADES, ItemUnlockType.INAPP, false)) {
			_buyInAppGrenadesPrice.text = InAppsManager.Instance.GetProductCurrencySymbol ("com.om.fps.soldier.sniper.strike." + InApps.Ids.grenades1) + InAppsManager.Instance.GetPrice ("com.om.fps.soldier.sniper.strike." + InApps.Ids.grenades1);
			_buyInAppGrenadesPrice.gameObject.SetActive (true);
			_buyInAppGrenadesOKText.SetActive (false);
		} else {
			_buyInAppGrenadesPrice.gameObject.SetActive (false);
			_buyInAppGrenadesOKText.SetActive (true);
		}
		_buyAdGrenadesText.text = ShopManager.Instance.GetTimeLeft (ItemType.GRENADES);
	}

	#region UI Events

	/// <summary>
	/// Uses ScreenManager.Show rather than ChangeScreen. The settings close button calls Hide for
	/// SettingsScreenController on the same manager.
	/// </summary>
	private void OnSettingsDown () {
		AudioManager.Instance.Play (GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
		ScreenManager.Instance.Show<SettingsScreenController> ();
	}

	private void OnContinueDown () {
		AudioManager.Instance.Play (GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
		// The screen change is deferred by 0.1 seconds through UtilsManager instead of running
		// inside the button callback. The click sound is started before the delay.
		UtilsManager.Instance.ExecuteDelay (ScreenManager.Instance.ChangeScreen<Store2ScreenController>, .1f);
	}

	/// <summary>
	/// Each Buy handler only sends the item type and unlock type. ShopManager decides the outcome,
	/// and the highlights and labels show it through the next UpdateValues.
	/// </summary>
	private void OnBuyNormalWeapon () {
		AudioManager.Instance.Play (GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
		ShopManager.Instance.Buy (ItemType.WEAPON, ItemUnlockType.NORMAL);
	}

	private void OnBuyAdWeapon () {
		AudioManager.Instance.Play (GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
		ShopManager.Instance.Buy (ItemType.WEAPON, ItemUnlockType.AD);
	}

	private void OnBuyInAppWeapon () {
		AudioManager.Instance.Play (GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
		ShopManager.Instance.Buy (ItemType.WEAPON, ItemUnlockType.INAPP);
	}

	private void OnBuyNormalGrenades () {
		AudioManager.Instance.Play (GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
		ShopManager.Instance.Buy (ItemType.GRENADES, ItemUnlockType.NORMAL);
	}

	private void OnBuyAdGrenades () {
		AudioManager.Instance.Play (GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
		ShopManager.Instance.Buy (ItemType.GRENADES, ItemUnlockType.AD);
	}

	private void OnBuyInAppGrenades () {
		AudioManager.Instance.Play (GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
		ShopManager.Instance.Buy (ItemType.GRENADES, ItemUnlockType.INAPP);
	}

	//For Debug purposes only

	private void OnHeyzapSuiteDown () {
		AdsManager.Instance.ShowMediationSuite ();
	}

	private void OnCrashDown () {
		Reports.Reports.ForceCrash ();
	}

	#endregion

	#endregion

}

}
