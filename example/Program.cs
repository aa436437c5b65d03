// The host, in Unity's place: builds the scene, runs frames of 1/60 s and turns typed commands, one a line, into key
// presses and button clicks, then prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

Scene.Build();
Application.quitting += () => Commands.quit = true;
Host.Frame(Commands.frame);
Console.Write(Commands.Screen());
for (string line; !Commands.quit && (line = Console.ReadLine()) != null;)
{
    Commands.Run(line);
    if (!Commands.quit)
        Console.Write(Commands.Screen());
}

public static class Commands
{
    public const float frame = 1 / 60f;
    public static bool quit;

    public static void Run(string line)
    {
        var words = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        Action events = null;
        switch (words.FirstOrDefault())
        {
            case "space":
                Keyboard.current[Key.Space].isPressed = words[1] == "down";
                break;
            case "escape": // as Unity's PlayerInput sends it
                events = () => GameObject.Find("UI").SendMessage("OnEscape");
                break;
            case "wait":
                frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / frame);
                break;
            case "send": // what a button, the volume slider or the name field does
                var target = GameObject.Find(words[1]);
                if (target == null)
                {
                    Console.WriteLine("nothing at " + words[1]);
                    return;
                }
                object value = words.Length < 4 ? null
                    : float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : words[3];
                events = () => target.SendMessage(words[2], value);
                break;
            case "add":
                new GameObject(words[1]).AddComponent(typeof(GameController).Assembly.GetType(words[1]));
                break;
            default:
                Console.WriteLine("commands: space down, space up, escape, wait SECONDS, send PATH METHOD [VALUE], add COMPONENT");
                return;
        }
        Host.Frame(frame, events);
        for (int i = 1; i < frames && !quit; i++)
            Host.Frame(frame);
    }

    // Each panel shown, each text on a shown part that isn't empty, and each sound playing.
    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (var panel in UnityEngine.Object.FindObjectsOfType<CanvasGroup>().Where(g => Shown(g.transform)))
            screen.AppendLine($"[{PathOf(panel.transform)}]");
        foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.text != "" && Shown(t.transform)))
            screen.AppendLine($"{PathOf(text.transform)}: {text.text}");
        foreach (var sound in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
            screen.AppendLine($"sound: {sound.clip.name} at volume {sound.volume:0.##}");
        return screen.ToString();
    }

    static bool Shown(Transform t) => t == null || (t.GetComponent<CanvasGroup>() is not CanvasGroup g || g.alpha > 0) && Shown(t.parent);
    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
}
