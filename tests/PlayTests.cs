/*
 * Plays real games through the World helpers and checks the play rules by reading HUD widgets, the
 * printed log and the robots seen frame by frame. Every test starts from Play, which launches with
 * the tutorial done and walks both stores into a game, and taking Mark before an action limits
 * Said to lines printed after it.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Enemies;
using Game.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>The rules of a game: the spawner, damage and death, the weapon, the grenade.</summary>
public class PlayTests
{
    // The spawn point a robot came from: it appears within 3 units (x and z) beyond it.
    static int Point(Spawn s)
    {
        // Returns -1 when no spawn point matches; the 0.01 margins absorb float error, and where
        // two windows overlap FindIndex picks the first point in object order.
        List<GameObject> points = Host.Objects.Where(g => g.name.StartsWith("spawnPoint")).ToList();
        return points.FindIndex(p =>
        {
            Vector3 d = s.At - p.transform.position;
            return d.x > -0.01f && d.x < 3.01f && d.z > -0.01f && d.z < 3.01f;
        });
    }

    [Fact]
    public void Spawner_WavesGrowByTwoPoints_FromOneMoreSpawnPointEach_SpawningFaster_EndingOnANormalRobot()
    {
        Play();
        Scene.Set(EnemySpawnerManager.Instance, "_reductionSpawnTime", 1f); // the inspector's cut of the spawn time per wave
        // Shoots the nearest robot every frame for up to 150 s and stops once wave 3 begins, so
        // each spawn of waves 1 and 2 is recorded with the wave number of the frame it was first
        // seen.
        List<Spawn> spawns = Hunt(150, () => EnemySpawnerManager.Instance.Wave == 3);
        Assert.Equal(3, EnemySpawnerManager.Instance.Wave);
        List<Spawn>[] waves = { spawns.Where(s => s.Wave == 1).ToList(), spawns.Where(s => s.Wave == 2).ToList() };
        Assert.Equal(new[] { 10, 12 }, waves.Select(w => w.Count));
        Assert.DoesNotContain(-1, spawns.Select(Point));
        // Wave 1 uses one point, while wave 2 uses two, one of them wave 1's point.
        Assert.Single(waves[0].Select(Point).Distinct());
        Assert.Equal(2, waves[1].Select(Point).Distinct().Count());
        Assert.Contains(Point(waves[0][0]), waves[1].Select(Point));
        for (int w = 0; w < 2; w++)
        {
            for (int i = 1; i < waves[w].Count; i++)
                Assert.InRange(waves[w][i].Time - waves[w][i - 1].Time, 2.95f - w, 3.05f - w);
            Assert.Equal(Type.NORMAL, waves[w].Last().Type);
            Assert.NotEqual(Type.HEAVY, waves[w][waves[w].Count - 2].Type);
        }
        // Said matches substrings over the whole log, so the level-end events match without their
        // prefix.
        Assert.True(Said("logEventGoogleAnalytics(Game, Level1, End") && Said("logEventGoogleAnalytics(Game, Level2, End"));
    }

    [Fact]
    public void Hits_WearTheArmorFirst_ThenTheLife_AndDeathComesAtZeroLife()
    {
        Play("buyNormalArmor");
        Assert.Equal(100, View("HUD/armor").GetComponent<Slider>().maxValue);
        float armorWas = 100, lifeWas = 100;
        bool flashed = false;
        while (!Shown("Death") && Time.time < 120)
        {
            Host.Step();
            // The HUD hides when death comes, so the loop leaves before a frame whose zero life
            // would fail the check below.
            if (!Shown("HUD"))
                break;
            float a = Value("HUD/armor"), l = Value("HUD/life");
            Assert.True(a <= armorWas && l <= lifeWas);
            // Life may drop only in a frame where the armor is already zero.
            if (l < lifeWas)
                Assert.Equal(0, a);
            Assert.True(l > 0);
            // At least one damage frame must light the deathLeft image with a nonzero alpha.
            if (a < armorWas || l < lifeWas)
                flashed |= View("HUD/deathLeft").GetComponent<Image>().color.a > 0;
            armorWas = a;
            lifeWas = l;
        }
        Assert.True(Shown("Death"));
        Assert.True(flashed);
        Assert.Equal(0, armorWas);
        Assert.Equal(0, Scene.Player.Life);
    }

    [Fact]
    public void Weapon_FiresAtItsRate_ReloadsAnEmptyClipInItsTime_AndStopsOnRelease()
    {
        Play();
        Do("down shoot");
        Run(1);
        // After one second of fire, 5 or 6 of the 20 shots are gone.
        Assert.InRange(int.Parse(Text("HUD/bullets")), 14, 15);
        int mark = Mark;
        Assert.True(Until(() => Text("HUD/bullets") == "0", 4));
        Run(1);
        Assert.True(Said("plays reload", mark));
        // One second into the reload its fill is about half, so the reload takes about two
        // seconds.
        Assert.InRange(View("HUD/bulletsImage").GetComponent<Image>().fillAmount, 0.35f, 0.65f);
        Assert.Equal("0", Text("HUD/bullets"));
        Run(1.1f);
        Assert.InRange(int.Parse(Text("HUD/bullets")), 18, 20);
        Do("up shoot");
        string left = Text("HUD/bullets");
        Run(1);
        Assert.Equal(left, Text("HUD/bullets"));
    }

    [Fact]
    public void Weapon_FinishesTheReload_WhenReleasedDuringIt()
    {
        Play();
        Do("down shoot");
        Assert.True(Until(() => Scene.Player.WeaponController.Bullets == 0, 5));
        // One more frame lets the reload start before the button is released.
        Host.Step();
        Do("up shoot");
        Run(2.2f);
        Assert.Equal("20", Text("HUD/bullets"));
    }

    [Theory]
    [InlineData("buyNormalGrenades", 20)]
    [InlineData("buyAdGrenades", 12)]
    public void Grenade_KillsEveryRobot_ThenWaitsItsCooldown(string grenades, int cooldown)
    {
        Play(grenades);
        Assert.True(Until(() => Robots.Count(Alive) >= 2, 12));
        float thrown = Time.time;
        int mark = Mark;
        Tap("grenade");
        // Alive is false from the DYING state onward, so robots that are still dying count as
        // killed.
        Assert.DoesNotContain(Robots, Alive);
        Assert.True(Said("plays explosion", mark));
        Assert.Equal(cooldown + "s", Text("HUD/grenades"));
        Hunt(cooldown - 1.5f);
        mark = Mark;
        Tap("grenade");
        Assert.False(Said("plays explosion", mark));
        Assert.NotEqual("Ready!", Text("HUD/grenades"));
        Assert.True(Until(() => Text("HUD/grenades") == "Ready!", 2));
        // For a 20 s cooldown, Ready! must come between 20 and 20.1 s after the throw.
        Assert.InRange(Time.time - thrown, cooldown, cooldown + 0.1f);
        Tap("grenade");
        Assert.True(Said("plays explosion", mark));
    }
}
