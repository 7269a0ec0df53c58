/*
 * Each frame applies that frame's script actions, then advances the engine one step, then prints a
 * report if the frame has a show line. Engine.Log prefixes every logged event with the current
 * frame, which Main and Show share through the frame field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// The host: registers the content, loads "Title" and runs frames of 1/60 s while reading an input script
// of lines "FRAME ACTION"; prints scenes and sounds as they come, and what the screen shows at "show".
public static class Program
{
    static int frame;

    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- SCRIPT");
            return 2;
        }
        var script = new List<(int frame, string action)>();
        foreach (var raw in File.ReadAllLines(args[0]))
        {
            var line = raw.Trim();
            // Blank lines and lines starting with # are skipped. The first word must be an integer
            // frame or int.Parse throws, and a line with no space gets an empty action.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            int sp = line.IndexOf(' ');
            script.Add((int.Parse(sp < 0 ? line : line.Substring(0, sp)), sp < 0 ? "" : line.Substring(sp + 1).Trim()));
        }
        Content.Register();
        // Set before the first scene loads, so that events from Title are logged with their frame.
        Engine.Log = s => Console.WriteLine($"{frame,5} {s}");
        SceneManager.LoadScene("Title");
        // Frames run to 120 past the last scripted one, two more seconds at 60 frames per second.
        // An empty script runs frame 0 only.
        int end = script.Count == 0 ? 0 : script.Max(s => s.frame) + 120;
        for (frame = 0; frame <= end; frame++)
        {
            // Actions run before Engine.Frame, so their input takes effect that frame. A show runs
            // after the frame, so it reports the result.
            foreach (var s in script.Where(s => s.frame == frame && s.action != "show")) Do(s.action);
            Engine.Frame();
            if (script.Any(s => s.frame == frame && s.action == "show")) Show();
        }
        return 0;
    }

    static void Do(string action)
    {
        var w = action.Split(' ');
        string rest = string.Join(" ", w.Skip(1));
        switch (w[0])
        {
            case "plug": Input.PlugJoystick(int.Parse(w[1]), string.Join(" ", w.Skip(2))); break;
            case "press": Input.Press(rest); break;
            case "release": Input.Release(rest); break;
            case "axis":
                // The axis name is every word between the first and the last, and the last word is
                // the value, read with a dot decimal: "axis Horizontal -1" sets Horizontal to -1.
                Input.SetAxis(string.Join(" ", w.Skip(1).Take(w.Length - 2)), float.Parse(w[^1], CultureInfo.InvariantCulture));
                break;
            default: throw new Exception($"frame {frame}: unknown action '{action}'");
        }
    }

    static string F(float f) { return f.ToString("0.0", CultureInfo.InvariantCulture); }

    static void Show()
    {
        Console.WriteLine($"{frame,5} show");
        var texts = new List<string>();
        var fighters = new List<Fighter>();
        foreach (var g in Engine.AllObjects())
        {
            var f = g.GetComponent<Fighter>();
            // Fighters are collected before the visibility test, so a hidden fighter is still
            // reported.
            if (f != null) fighters.Add(f);
            var s = g.transform.lossyScale;
            var cg = g.GetComponentInParent<CanvasGroup>();
            // An object counts as off screen if it is inactive, scaled to zero on x or y, or under
            // a CanvasGroup with alpha 0. The name-tag keyboard at scale 0 is left out this way.
            if (!g.activeInHierarchy || s.x == 0 || s.y == 0 || cg != null && cg.alpha == 0) continue;
            var t = g.GetComponent<Text>();
            if (t != null && t.enabled && !string.IsNullOrWhiteSpace(t.text)) texts.Add(t.text);
            var tm = g.GetComponent<TextMesh>();
            if (tm != null && !string.IsNullOrWhiteSpace(tm.text)) texts.Add(tm.text);
        }
        // Equal texts are merged with a count, so two "P1" labels print as "P1 (x2)". Line breaks
        // become " / ".
        var shown = texts.Select(t => t.Trim().Replace("\n", " / ")).GroupBy(t => t)
            .Select(x => x.Count() > 1 ? $"{x.Key} (x{x.Count()})" : x.Key);
        Console.WriteLine("      text: " + string.Join(" | ", shown));
        var pads = Enumerable.Range(1, 4).Where(p => JoystickManager.GetPlayerJoystick(p) != null)
            .Select(p => $"P{p} {JoystickManager.GetPlayerJoystick(p).type}");
        if (pads.Any()) Console.WriteLine("      pads: " + string.Join(", ", pads));
        if (MoveSetGuide.inst != null && MoveSetGuide.inst.Active()) Console.WriteLine("      move-set guide open");
        if (FFF.PAUSE) Console.WriteLine($"      paused by P{FFF.WHO_PAUSED}");
        if (fighters.Count > 0 && Camera.main != null)
        {
            var c = Camera.main;
            // On the stage the camera is a pivot's child, so the pivot's position is reported.
            var at = (c.transform.parent != null ? c.transform.parent : c.transform).position;
            Console.WriteLine($"      camera at ({F(at.x)}, {F(at.y)}) size {F(c.orthographicSize)}");
        }
        foreach (var f in fighters)
        {
            var p = f.transform.position;
            Console.WriteLine($"      P{f.player} {f.GetComponent<MoveSet>().GetType().Name} at ({F(p.x)}, {F(p.y)}) {f.currentState}" +
                $" damage {F(f.damage)} lives {FFF.lives[f.player]}" + (f.shielding ? " shielding" : ""));
        }
    }
}
