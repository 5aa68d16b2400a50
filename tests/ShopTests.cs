/*
 * Drives the two stores through taps, relaunches and simulated store callbacks, then checks which
 * items are selected, what the HUD shows in the game and which calls are printed. Unlock state
 * lives in prefs, so relaunching with fresh = false shows what outlasts a restart. Writing a past
 * NextWeaponLockDate ends an ad unlock on the spot.
 */
using System;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>The shop's rules: ad unlock and its expiry, in-app unlock and refund, purchase errors, prices.</summary>
public class ShopTests
{
    /// <summary>
    /// Joined with an item name to form the product id passed to OnProductConsumed.
    /// </summary>
    const string Prefix = "com.om.fps.soldier.sniper.strike.";

    [Fact]
    public void AdUnlock_LastsAcrossLaunches_AndOnceExpiredTryAgainOrMainMenuFallsBackToNormal()
    {
        Launch(true, () => PlayerPrefs.SetInt("TutorialDone", 1));
        Run(1);
        Tap("buyAdWeapon");
        Run(0.2f);
        // Relaunching while keeping prefs shows that the ad unlock outlasts a restart.
        Launch(false);
        Run(1);
        Assert.False(Shown("Store1/buyAdWeaponAdIcon"));
        // The timer allows 30:00 down to 29:40, that is, up to 20 s since the unlock.
        Assert.Matches("^(30:00|29:[45][0-9])$", Text("Store1/buyAdWeaponText"));
        int mark = Mark;
        Tap("buyAdWeapon");
        Run(0.2f);
        // Tapping an unlocked item selects it without another ad.
        Assert.False(Said("Bridge.showHZIncentivizedAd(store)", mark));
        Assert.True(Shown("Store1/buyAdWeaponSelected"));
        Tap("continue");
        Run(0.5f);
        Tap("continue");
        Run(0.5f);
        // The ad weapon holds 30 shots, against 20 for the normal weapon.
        Assert.Equal("30", Text("HUD/bullets"));

        // The half hour runs out during the game.
        PlayerPrefs.SetString(GlobalConstants.Persistence.NextWeaponLockDate, DateTime.Now.AddSeconds(-1).ToString("o"));
        // Waits up to 90 s of idle play for the death screen.
        Assert.True(Until(() => Shown("Death"), 90));
        Run(0.1f); // the player sees it
        Tap("tryAgain");
        Run(0.3f);
        Assert.Equal("20", Text("HUD/bullets"));
        Assert.Equal("weaponNormal", View("HUD/weaponIcon").GetComponent<Image>().sprite.name);

        // Unlocked again by Main menu, it runs out in the store: the way back keeps NORMAL too.
        Assert.True(Until(() => Shown("Death"), 90));
        Run(0.1f);
        Tap("mainMenu");
        Run(0.3f);
        Tap("buyAdWeapon");
        Run(0.2f);
        Assert.True(Shown("Store1/buyAdWeaponSelected"));
        PlayerPrefs.SetString(GlobalConstants.Persistence.NextWeaponLockDate, DateTime.Now.AddSeconds(-1).ToString("o"));
        Run(0.1f);
        // An unlock that expires while the store is open moves the selection back to normal and
        // brings back the ad icon within 0.1 s.
        Assert.True(Shown("Store1/buyNormalWeaponSelected") && Shown("Store1/buyAdWeaponAdIcon"));
        Tap("continue");
        Run(0.5f);
        Tap("continue");
        Run(0.5f);
        Assert.Equal("20", Text("HUD/bullets"));
        Assert.Equal("weaponNormal", View("HUD/weaponIcon").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void InAppUnlock_SelectsAndOwnsTheItem_UntilTheStoreReportsItNotOwnedAtStart()
    {
        Launch();
        Run(1);
        Tap("continue");
        Run(0.2f);
        Tap("buyInAppArmor");
        Run(0.2f);
        // Until the store confirms the purchase, the normal armor stays selected.
        Assert.True(Shown("Store2/buyNormalArmorSelected"));
        LabCave.Bridge.OnProductConsumed(true, Prefix + "armor1", "");
        Run(0.1f);
        Assert.True(Shown("Store2/buyInAppArmorSelected") && Shown("Store2/buyInAppArmorOKText"));
        Assert.False(Shown("Store2/buyInAppArmorPrice"));
        Tap("continue");
        Run(0.5f);
        // Owned in-app armor gives 200, where normal armor gives 100.
        Assert.Equal(200, Value("HUD/armor"));

        Launch(false);
        Run(1);
        Tap("continue");
        Run(0.2f);
        // After a relaunch the item shows its price again and the normal armor is selected.
        Assert.True(Shown("Store2/buyInAppArmorPrice") && !Shown("Store2/buyInAppArmorOKText"));
        Assert.True(Shown("Store2/buyNormalArmorSelected"));
    }

    [Theory]
    [InlineData("BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED", true)]
    [InlineData("BILLING_RESPONSE_RESULT_ERROR", true)]
    [InlineData("BILLINGHELPERR_USER_CANCELLED", false)]
    public void PurchaseFailure_ShowsItsMessage_UnlessCancelled_AndUnlocksNothing(string error, bool message)
    {
        Launch();
        Run(1);
        Tap("buyInAppWeapon");
        Run(0.2f);
        int mark = Mark;
        LabCave.Bridge.OnProductConsumed(false, Prefix + "weapon1", error);
        Run(0.1f);
        // Owned and general errors show the message, while a user cancel shows nothing.
        Assert.Equal(message, Said("Bridge.showMessage(Purchase Failed, An error occurred while handling your purchase. Please try again later.)", mark));
        Assert.True(Shown("Store1/buyInAppWeaponPrice") && Shown("Store1/buyNormalWeaponSelected"));
        // Searches the whole log, so no real-money purchase may be logged at any point.
        Assert.False(Said("logRealMoneyPurchase"));
    }

    [Fact]
    public void PriceLabels_AreTheCurrencySymbolThenThePrice_OnceTheStoreHasTheDetails()
    {
        Launch();
        Host.Step();
        // One frame in, before the store returns the details, the label holds a dash.
        Assert.Equal("-", Text("Store1/buyInAppWeaponPrice"));
        Run(1);
        Assert.Equal("$0.99", Text("Store1/buyInAppWeaponPrice"));
        Assert.Equal("$0.99", Text("Store1/buyInAppGrenadesPrice"));
        Tap("continue");
        Run(0.2f);
        Assert.Equal("$1.99", Text("Store2/buyInAppHealthPrice"));
        Assert.Equal("$1.99", Text("Store2/buyInAppArmorPrice"));
    }
}
