/*
 * Launches the game with chosen saved prefs and checks the service calls it prints or the prefs it
 * keeps. Tests that relaunch pass fresh = false so that earlier prefs survive, and the Instagram
 * test removes its static handler in finally.
 */
using System;
using System.Collections.Generic;
using Game;
using UnityEngine;
using Xunit;
using static World;

/// <summary>The services' rules: sign-in attempts, score sync, the '_ftue' window, Instagram results.</summary>
public class ServicesTests
{
    [Fact]
    public void SignIn_IsTriedOnTheFirstThreeLaunchesOnly_WhileItFails_AndTheInitialVideoStillComes()
    {
        var tries = new List<int>();
        for (int launch = 0; launch < 4; launch++)
        {
            // Only the first launch deletes saved data, so what earlier launches saved is kept
            // across all four.
            Launch(launch == 0, () => PlayerPrefs.SetInt("TutorialDone", 1));
            // Wraps the auth callback so that every sign-in answer in this launch is a failure.
            RefuseSignIn(() => true);
            Run(1);
            tries.Add(Count("Bridge.initGameCenterManager()"));
            Assert.True(Said("Bridge.showHZInterstitialAd(scoremenu)"));
        }
        // Sign-in is attempted on launches one to three and not on the fourth.
        Assert.Equal(new[] { 1, 1, 1, 0 }, tries);
    }

    [Theory]
    [InlineData(90, 120, 120, false)]
    [InlineData(150, 80, 150, true)]
    [InlineData(100, 100, 100, false)]
    public void ScoreSync_OnSignIn_KeepsTheHigherOfSavedAndLeaderboard(int saved, int leaderboard, int kept, bool reported)
    {
        // In the rows, a saved 150 beats a leaderboard 80, so 150 is kept and reported up; a saved
        // 90 loses to 120, and an equal 100 stays without a report.
        Launch(true, () => PlayerPrefs.SetInt(GlobalConstants.Persistence.Score, saved));
        LabCave.Bridge.reportScore(leaderboard, "YOUR_LEADERBOARD_ID"); // the best sent from another device
        int mark = Mark;
        Run(1);
        Assert.True(Said("Bridge.loadCurrentPlayerScore(YOUR_LEADERBOARD_ID)", mark));
        Assert.Equal(reported, Said("Bridge.reportScore(" + saved + ", YOUR_LEADERBOARD_ID)", mark));
        // Relaunching without wiping reads back the score that the sync stored.
        Launch(false);
        Assert.Equal(kept, PlayerPrefs.GetInt(GlobalConstants.Persistence.Score));
    }

    [Theory]
    [InlineData(9, "Start_ftue")]
    [InlineData(11, "Start")]
    public void Events_CarryFtue_InTheFirstTenMinutesAfterInstall(int minutesAgo, string label)
    {
        // An install 9 minutes ago falls inside the ten-minute window and adds the _ftue suffix,
        // while 11 minutes does not.
        Launch(true, () => PlayerPrefs.SetString("dateInstallEvent", DateTime.Now.AddMinutes(-minutesAgo).ToString()));
        Run(0.2f);
        Assert.True(Said("Bridge.logEventGoogleAnalytics(LoadScreen, Start, " + label + ", null)"));
        Assert.False(Said("logEventGoogleAnalytics(Install"));
    }

    [Theory]
    [InlineData("1", InstagramPostResult.NO_APPLICATION_INSTALLED)]
    [InlineData("2", InstagramPostResult.INTERNAL_EXCEPTION)]
    public void Instagram_ReportsTheFailureCodeOfTheApp(string code, InstagramPostResult result)
    {
        var results = new List<InstagramPostResult>();
        Action<InstagramPostResult> add = results.Add;
        AndroidInstagramManager.OnPostingCompleteAction += add;
        try
        {
            Launch();
            AndroidInstagramManager.Instance.gameObject.SendMessage("OnPostFailed", code); // the Instagram app's answer
            Assert.Equal(new[] { result }, results);
        }
        finally
        {
            // The handler is static, so it is removed even when an assert fails, which keeps it
            // out of later tests.
            AndroidInstagramManager.OnPostingCompleteAction -= add;
        }
    }
}
