using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Game.Enemies;
using Game.Managers;
using Game.UI;

/// <summary>
/// The start: builds the scene, then runs the commands read from standard input, one a line, at
/// 60 frames a second of game time.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        int width = 1920, height = 1080;
        for (int i = 0; i < args.Length; i += 2)
        {
            int value = 0;
            bool ok = i + 1 < args.Length && int.TryParse(args[i + 1], out value);
            if (ok && args[i] == "--width") width = value;
            else if (ok && args[i] == "--height") height = value;
            else if (ok && args[i] == "--seed") UnityEngine.Random.InitState(value);
            else
            {
                Console.Error.WriteLine("usage: Example [--width W] [--height H] [--seed N] < commands");
                return 2;
            }
        }
        Screen.SetResolution(width, height);
        Scene.Build();

        string line;
        while ((line = Console.ReadLine()) != null && Command(line) && !Host.QuitRequested)
        {
        }
        return 0;
    }

    /// <summary>Runs one command; false when the program must end.</summary>
    public static bool Command(string line)
    {
        line = line.Trim();
        if (line.Contains('#'))
        {
            Host.Print(line);
            return true;
        }
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        string arg = words.Length > 1 ? words[1] : null;
        GameObject button;
        switch (words[0])
        {
            case "wait" when words.Length == 2 && float.TryParse(arg, out float seconds):
                Host.Run(seconds);
                break;
            case "tap" or "down" or "up" when words.Length == 2:
                if ((button = Button(arg)) == null)
                {
                    Host.Print("no active button " + arg);
                    break;
                }
                if (words[0] != "up")
                {
                    Host.Down(button);
                    Host.Step();
                }
                if (words[0] != "down")
                {
                    Host.Up(button);
                    Host.Step();
                }
                break;
            case "stick" when words.Length == 3 && float.TryParse(arg, out float x) && float.TryParse(words[2], out float y):
                Scene.Stick.Position = new Vector2(x, y);
                break;
            case "key" when arg == "escape":
                Host.KeyUp(KeyCode.Escape);
                Host.Step();
                break;
            case "dialog" when arg == "yes" || arg == "no":
                if (!LabCave.Dialog.Answer(arg == "yes"))
                    Host.Print("no dialog open");
                break;
            case "pause" or "resume" when words.Length == 1:
                Host.Pause(words[0] == "pause");
                break;
            case "quit" when words.Length == 1:
                Host.Quit();
                return false;
            case "show" when words.Length == 1:
                Show();
                break;
            default:
                Host.Print("unknown command: " + line);
                break;
        }
        return true;
    }

    static GameObject Button(string name)
    {
        foreach (var go in Host.Objects)
            if (go.name == name && go.activeInHierarchy && go.GetComponent<ButtonHandler>() != null)
                return go;
        return null;
    }

    static void Show()
    {
        foreach (var screen in Scene.Screens)
            if (screen.gameObject.activeSelf)
                Show(screen.transform, 0);
        foreach (var label in Host.GuiLabels)
            Host.Print("gui " + label);

        var player = Scene.Player;
        var weapon = player.WeaponController;
        Vector3 view = player.transform.eulerAngles;
        float pitch = Angle(view.x), yaw = Angle(view.y);
        Host.Print($"player life {player.Life:0.#} armor {player.Armor:0.#} bullets {weapon.Bullets}/{weapon.MaxBullets}" +
            $" pitch {pitch:0.#} yaw {yaw:0.#} score {LevelManager.Instance.Score} wave {EnemySpawnerManager.Instance.Wave}");

        foreach (var go in Host.Objects)
        {
            var enemy = go.GetComponent<EnemyController>();
            if (enemy == null || !go.activeInHierarchy)
                continue;
            var collider = go.GetComponent<SphereCollider>();
            var life = go.GetComponentInChildren<Slider>(true);
            Vector3 d = go.transform.TransformPoint(collider.center) - player.transform.position;
            float right = Angle(MathF.Atan2(d.x, d.z) * 180 / MathF.PI - yaw);
            float up = MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * 180 / MathF.PI + pitch;
            Host.Print($"robot {enemy.Type} {enemy.CurrentState} life {life.value:0.#}/{life.maxValue:0.#}" +
                $" {MathF.Abs(right):0.#} {(right < 0 ? "left" : "right")} {MathF.Abs(up):0.#} {(up < 0 ? "down" : "up")}" +
                $" {MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z):0.#} m");
        }
    }

    // A screen and every active object in it, indented by depth, with what it shows
    static void Show(Transform t, int depth)
    {
        var go = t.gameObject;
        string line = depth == 0 ? "screen " + go.name : new string(' ', 2 * depth) + go.name;
        var text = go.GetComponent<Text>();
        if (text != null)
            line += " \"" + text.text + "\"";
        var slider = go.GetComponent<Slider>();
        if (slider != null)
            line += $" {slider.value:0.#}/{slider.maxValue:0.#}";
        var image = go.GetComponent<Image>();
        if (image != null)
            line += (image.sprite != null ? " sprite " + image.sprite.name : "") + $" fill {image.fillAmount:0.##} alpha {image.color.a:0.##}";
        if (go.GetComponent<ButtonHandler>() != null)
            line += " (button)";
        Host.Print(line);
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf)
                Show(t.GetChild(i), depth + 1);
    }

    // An angle in degrees between -180 and 180
    static float Angle(float degrees)
    {
        return ((degrees % 360) + 540) % 360 - 180;
    }
}
