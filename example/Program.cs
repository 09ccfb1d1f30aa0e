// The start: loads the game's scenes in the engine stand-in and plays them from typed input.
// Each line is "<frames> [Axis=value ...] [Button ...]"; a status line follows each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float FrameTime = 0.02f;
    static bool quit;

    public static void Main()
    {
        Application.quitting += () => quit = true;
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        FrameLoop.Run(FrameTime);
        // The menu's Start button, as the UI would press it.
        Scenes.startMenu.Start("Level");
        FrameLoop.Run(FrameTime);

        bool any = false;
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || !int.TryParse(words[0], out int frames))
                continue;
            Play(frames, words.Skip(1).ToArray());
            Console.WriteLine(Status());
            any = true;
        }
        if (!any)
            Console.WriteLine(Status());
    }

    /// <summary>Runs the frames with the axes and buttons held; a button is down on the first frame
    /// and up after the last. UpArrow and DownArrow are keys.</summary>
    static void Play(int frames, string[] held)
    {
        foreach (string w in held)
            Hold(w, true);
        for (int i = 0; i < frames && !quit; i++)
            FrameLoop.Run(FrameTime);
        foreach (string w in held)
            Hold(w, false);
    }

    /// <summary>Holds or releases one word of a line: an axis at its value, a key or a button.</summary>
    static void Hold(string word, bool on)
    {
        string[] axis = word.Split('=');
        if (axis.Length == 2)
            Input.SetAxis(axis[0], on ? float.Parse(axis[1], CultureInfo.InvariantCulture) : 0);
        else if (Enum.TryParse(word, out KeyCode key))
            Input.SetKey(key, on);
        else
            Input.SetButton(word, on);
    }

    static string Status()
    {
        string scene = SceneManager.GetActiveScene().name;
        string text = $"frame {Time.frameCount} scene {scene}";
        if (quit)
            return text + " quit";
        MovementScript p = Scenes.player;
        if (scene != "Level" || p == null)
            return text;
        Vector3 pos = p.transform.position;
        string sphere = !StaticPlayerStats.hasAquiredSphere ? "none" : p.magicSphere.GetComponent<MagicSphere>().sphereState.ToString();
        Transform cam = Scenes.mainCamera.transform;
        return text + string.Format(CultureInfo.InvariantCulture,
            " player ({0:0.0}, {1:0.0}) height {2:0.0} HP {3} MP {4} sphere {5} paused {6} camera ({7:0.0}, {8:0.0}) size {9:0.0} speech {10}",
            pos.x, pos.y, p.height, StaticPlayerStats.curHP, StaticPlayerStats.curMP, sphere, Time.timeScale == 0 ? "yes" : "no",
            cam.position.x, cam.position.y, Scenes.mainCamera.GetComponent<Camera>().orthographicSize, Speech());
    }

    /// <summary>What the speech panel shows: name and text, or the options with the selected one in brackets.</summary>
    static string Speech()
    {
        SpeechMenu menu = Scenes.speechMenu;
        if (!menu.speechObject.activeSelf)
            return "-";
        if (menu.speechText.activeSelf)
            return $"{menu.nameText.text}: \"{menu.speechText.GetComponent<Text>().text}\"";
        var shown = menu.optionsText.Where(o => o.activeSelf).Select(o => o.GetComponent<Text>())
            .Select(t => t.color == menu.highlightColor ? $"[{t.text}]" : t.text);
        return $"{menu.nameText.text}: {string.Join(" | ", shown)}";
    }
}
