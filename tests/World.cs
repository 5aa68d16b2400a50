using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Enemies;
using Game.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as a user meets it: launched (fresh or again after a quit), driven by the example's
/// own commands (tap, down, up, stick, key, dialog, pause), frames, and what it shows or prints.
/// </summary>
static class World
{
    static readonly string Prefs = Path.Combine(Path.GetTempPath(), "sniper-tests-prefs-" + Environment.ProcessId + ".json");

    static World() { AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(Prefs); }

    /// <summary>Launches the game: fresh (no saved data) or again after quitting (saved data kept).
    /// saved, when given, writes data that earlier sessions would have saved.</summary>
    public static void Launch(bool fresh = true, Action saved = null)
    {
        if (Environment.GetEnvironmentVariable("http_proxy") == null)
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9"); // nothing reaches outside
        Host.Out = TextWriter.Null;
        PlayerPrefs.FilePath = Prefs;
        if (fresh) File.Delete(Prefs); else Host.Quit();
        Host.Reset();
        UnityEngine.Random.InitState(5);
        if (saved != null) { saved(); PlayerPrefs.Save(); }
        Scene.Build();
    }

    /// <summary>A launch with the tutorial done, through both stores into a game, tapping on
    /// each store the given buttons that it shows.</summary>
    public static void Play(params string[] taps)
    {
        Launch(true, () => PlayerPrefs.SetInt("TutorialDone", 1));
        Run(1);
        for (int store = 0; store < 2; store++)
        {
            foreach (string button in taps.Where(b => Host.Objects.Any(g => g.name == b && g.activeInHierarchy)))
            {
                Tap(button);
                Run(0.2f);
            }
            Tap("continue");
            Run(0.5f);
        }
        Assert.True(Shown("HUD"));
    }

    public static void Run(float seconds) { Host.Run(seconds); }

    /// <summary>One of the example's commands; it must find what it acts on.</summary>
    public static void Do(string command)
    {
        int from = Host.Lines.Count;
        Program.Command(command);
        Assert.DoesNotContain(Host.Lines.Skip(from), l => l.StartsWith("no ") || l.StartsWith("unknown command"));
    }

    public static void Tap(string button) { Do("tap " + button); }

    // ---- what the game shows ----
    /// <summary>"Screen" or "Screen/object" (any depth).</summary>
    public static GameObject View(string path)
    {
        string[] p = path.Split('/');
        GameObject screen = Scene.Screens.Single(s => s.name == p[0]).gameObject;
        return p.Length == 1 ? screen : screen.GetComponentsInChildren<Transform>(true).Single(t => t.name == p[1]).gameObject;
    }

    public static bool Shown(string path) { return View(path).activeInHierarchy; }
    public static string Text(string path) { return View(path).GetComponent<Text>().text; }
    public static float Value(string path) { return View(path).GetComponent<Slider>().value; }

    // ---- what the game prints (every stand-in call and Debug.Log) ----
    public static int Mark { get { return Host.Lines.Count; } }
    public static int Count(string text, int from = 0) { return Host.Lines.Skip(from).Count(l => l.Contains(text)); }
    public static bool Said(string text, int from = 0) { return Count(text, from) > 0; }
    public static int Index(string text) { return Host.Lines.FindIndex(l => l.Contains(text)); }

    /// <summary>Runs frames until the condition holds (at most the given seconds); whether it did.</summary>
    public static bool Until(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) Host.Step();
        return condition();
    }

    // ---- the robots and the player's aim ----
    public static List<EnemyController> Robots
    {
        get { return Host.Objects.Select(g => g.GetComponent<EnemyController>()).Where(e => e != null && e.gameObject.activeInHierarchy).ToList(); }
    }

    public static bool Alive(EnemyController robot) { return robot.CurrentState < EnemyController.State.DYING; }

    static float Angle(float degrees) { return ((degrees % 360) + 540) % 360 - 180; }

    /// <summary>One frame with the stick turning the view toward the robot's body.</summary>
    public static void Aim(EnemyController robot)
    {
        Transform eye = Scene.Player.transform;
        Vector3 d = robot.transform.TransformPoint(robot.GetComponent<SphereCollider>().center) - eye.position;
        float yaw = MathF.Atan2(d.x, d.z) * 180 / MathF.PI;
        float pitch = -MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * 180 / MathF.PI;
        Scene.Stick.Position = new Vector2(Math.Clamp((yaw - Angle(eye.eulerAngles.y)) / 2, -1, 1),
            Math.Clamp((Angle(eye.eulerAngles.x) - pitch) / 2, -1, 1));
        Host.Step();
    }

    public record Spawn(EnemyController Robot, Game.Enemies.Type Type, Vector3 At, float Time, int Wave);

    /// <summary>Holds the shoot button, aiming at the nearest living robot each frame, for the
    /// given seconds or until the condition holds; the robots that appeared meanwhile.</summary>
    public static List<Spawn> Hunt(float seconds, Func<bool> until = null)
    {
        var seen = new HashSet<EnemyController>(Robots);
        var spawns = new List<Spawn>();
        Do("down shoot");
        for (int i = 0; i < seconds * 60 && !(until != null && until()); i++)
        {
            Vector3 me = Scene.Player.transform.position;
            EnemyController target = Robots.Where(Alive).OrderBy(r => (r.transform.position - me).sqrMagnitude).FirstOrDefault();
            if (target != null) Aim(target); else Host.Step();
            List<EnemyController> now = Robots;
            foreach (EnemyController r in now.Where(r => !seen.Contains(r)))
                spawns.Add(new Spawn(r, r.Type, r.transform.position, UnityEngine.Time.time, EnemySpawnerManager.Instance.Wave));
            seen = new HashSet<EnemyController>(now);
        }
        Do("up shoot");
        Scene.Stick.Position = Vector2.zero;
        return spawns;
    }

    /// <summary>Makes the games service refuse sign-in while refuse() is true.</summary>
    public static void RefuseSignIn(Func<bool> refuse)
    {
        Action<bool> game = LabCave.Bridge.OnGameCenterAuth;
        LabCave.Bridge.OnGameCenterAuth = ok => game(ok && !refuse());
    }
}
