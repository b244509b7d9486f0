/*
 * Runs the game without a player window by driving it from standard input. It picks a default
 * PlayerPrefs file, attaches LuaFramework.Main to a new GameManager object and lets one second of
 * play pass. Then it reads commands line by line and echoes each one. After every click or back
 * command, STEP more seconds of play pass, so the effects land before the next command. The show
 * command prints the active part of the UI tree with each object's text, sprite and disabled
 * state.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: makes the scene's one object with the entry point, runs frames and takes
/// typed commands: click PATH, back, wait SECONDS, show [PATH], quit.
/// </summary>
static class Program
{
    const float STEP = 0.1f;

    static void Main()
    {
        // A PLAYERPREFS_FILE already set by the caller wins; otherwise the file sits in the
        // starting directory, made absolute at once.
        if (Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") == null)
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.GetFullPath("playerprefs.json"));

        new GameObject("GameManager").AddComponent<LuaFramework.Main>();
        Player.Run(1f);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The split is limited to two parts, so a path keeps its spaces: "click  Canvas/My
            // Button" gives "click" and, after Trim, "Canvas/My Button".
            string[] parts = line.Trim().Split(' ', 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : null;
            Console.WriteLine("> " + line.Trim());
            // Matching is case-sensitive, and a blank line becomes "" and does nothing.
            switch (parts[0])
            {
                case "click":
                    GameObject go = GameObject.Find(arg);
                    if (go == null)
                        Console.WriteLine("not found: " + arg);
                    else
                        EventSystem.Click(go);
                    Player.Run(STEP);
                    break;
                case "back":
                    Input.SetKeyDown(KeyCode.Escape);
                    Player.Run(STEP);
                    break;
                case "wait":
                    // The invariant culture makes "0.5" parse the same under any system locale.
                    Player.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    // Without a path, all three UI roots are printed and absent ones are skipped
                    // silently; a given path that is missing is reported.
                    string[] roots = arg == null ? new[] { "NormalRoot", "FixedRoot", "PopUpRoot" } : new[] { arg };
                    foreach (string root in roots)
                    {
                        GameObject obj = GameObject.Find(root);
                        if (obj != null)
                            Show(obj.transform, "");
                        else if (arg != null)
                            Console.WriteLine("not found: " + root);
                    }
                    break;
                case "quit":
                    // End of input also ends the loop and Main.
                    return;
                case "":
                    break;
                default:
                    Console.WriteLine("commands: click PATH, back, wait SECONDS, show [PATH], quit");
                    break;
            }
        }
    }

    /// <summary>
    /// Prints the subtree one line per object, indented two spaces per depth, for example `  Start
    /// "Go" [btn] (disabled)`.
    /// </summary>
    static void Show(Transform t, string indent)
    {
        // Returning before the child loop hides an inactive object's whole subtree.
        if (!t.gameObject.activeSelf) return;
        StringBuilder line = new StringBuilder(indent + t.name);
        Text text = t.GetComponent<Text>();
        if (text != null) line.Append(" \"" + text.text + "\"");
        Image image = t.GetComponent<Image>();
        // An override sprite takes precedence over the Image's own sprite.
        Sprite sprite = image != null ? (image.overrideSprite ?? image.sprite) : null;
        SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
        // When both components are present, the SpriteRenderer's sprite replaces the Image's.
        if (sr != null) sprite = sr.sprite;
        if (sprite != null) line.Append(" [" + sprite.name + "]");
        Selectable selectable = t.GetComponent<Selectable>();
        if (selectable != null && !selectable.interactable) line.Append(" (disabled)");
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
            Show(t.GetChild(i), indent + "  ");
    }
}
