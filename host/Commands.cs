// The player's hands: turns typed commands into the touches, keys and button presses that the
// scripts read, and runs the frames (30 a second); after each input, half a second goes by.
using System;
using System.IO;
using System.Linq;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;

public class Commands
{
    /// <summary>
    /// Every gesture starts here; swipe and aim end 200 units away from it, along the axis that
    /// Direction picks.
    /// </summary>
    static readonly Vector2 center = new Vector2(540, 960);

    readonly TextWriter output;

    /// <summary>
    /// Set by the quitting handler. Once it is true, Frames runs no more frames and Run reports
    /// false.
    /// </summary>
    public bool quit;

    public Commands(TextWriter output)
    {
        this.output = output;
        // If a quit is raised while a frame runs, Frames sees it at its next loop check, so the
        // rest of a long wait is skipped.
        Application.quitting += () => quit = true;
    }

    // Runs one command; false once the game should stop.
    public bool Run(string line)
    {
        // Splitting into at most two parts keeps everything after the first word as one argument,
        // so "click a b" passes "a b". A blank line trims to nothing, gives no words and lands in
        // the empty case.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words.Length > 0 ? words[0] : "")
        {
            case "tap":
                Touch(TouchPhase.Began, center);
                Touch(TouchPhase.Ended, center);
                break;
            // Moved and Ended share the end point and get one frame each, so a swipe takes three
            // frames before the settling frames. An unknown direction throws from Direction after
            // the Began frame has already run.
            case "swipe":
                Touch(TouchPhase.Began, center);
                Touch(TouchPhase.Moved, center + Direction(argument));
                Touch(TouchPhase.Ended, center + Direction(argument));
                break;
            // The touch is held still at the center for twelve frames before it moves, then for
            // three more at the end point: 1 + 12 + 1 + 3 + 1 = 18 frames.
            case "aim":
                Touch(TouchPhase.Began, center);
                for (int i = 0; i < 12; i++) Touch(TouchPhase.Stationary, center);
                Touch(TouchPhase.Moved, center + Direction(argument));
                for (int i = 0; i < 3; i++) Touch(TouchPhase.Stationary, center + Direction(argument));
                Touch(TouchPhase.Ended, center + Direction(argument));
                break;
            case "key":
                // Key names parse without regard to case, so "escape" gives KeyCode.Escape. The
                // key is fed for exactly one frame and then cleared by an empty feed.
                Input.Feed(new Touch[0], (KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
                Frames(1);
                Input.Feed(new Touch[0]);
                break;
            case "click":
                // Only objects that Shown accepts and that carry an enabled Button count. When
                // several share the name, the first one in Engine.Objects wins.
                Button button = Engine.Objects.Where(o => o.name == argument && Shown(o)).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && b.enabled);
                // A miss only prints the message; the command still falls through to the settling
                // frames below.
                if (button == null) output.WriteLine("No active button named " + argument);
                else Engine.Guard(button.onClick.Invoke);
                break;
            case "wait":
                // The invariant culture makes the dot the decimal mark. The cast truncates: if
                // FramesPerSecond is 30, 0.05 seconds gives (int)1.5 = 1 frame. Returning here
                // skips the settling frames.
                Frames((int)(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture) * Engine.FramesPerSecond));
                return !quit;
            case "background":
                Engine.ApplicationPause(true);
                Frames(1);
                Engine.ApplicationPause(false);
                break;
            case "video":
                // Any argument other than "skip" clears the flag, and no frames run.
                HZIncentivizedAd.viewerSkips = argument == "skip";
                return true;
            case "screen":
                Screen();
                return true;
            case "quit":
                return false;
            case "":
                return true;
            default:
                output.WriteLine("Commands: tap, swipe up|down|left|right, aim up|down|left|right, key escape|a|d, click NAME, wait SECONDS, background, video watch|skip, screen, quit");
                return true;
        }
        // Every command that breaks out of the switch ends with these frames, so its effects play
        // out before the next command.
        Frames(15);
        return !quit;
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count && !quit; i++) Engine.Frame();
    }

    void Touch(TouchPhase phase, Vector2 position)
    {
        // The touch lasts exactly one frame. Clearing it afterwards keeps that phase from being
        // seen again on later frames.
        Input.Feed(new[] { new Touch { phase = phase, position = position } });
        Engine.Frame();
        Input.Feed(new Touch[0]);
    }

    static Vector2 Direction(string name)
    {
        switch (name)
        {
            case "up": return new Vector2(0, 200);
            case "down": return new Vector2(0, -200);
            case "left": return new Vector2(-200, 0);
            case "right": return new Vector2(200, 0);
            default: throw new ArgumentException("direction: up, down, left or right");
        }
    }

    // Active and on the screen: the settings panel stays active and slides in and out by its Animation.
    static bool Shown(GameObject o)
    {
        // Walks up from the object through its parents. Under the settings panel, being active is
        // not enough: the panel's Animation must last have played "PanelRightCenter". With no
        // MainUI.manager the loop never runs, and activeInHierarchy alone decides.
        for (Transform t = o.transform; t != null && MainUI.manager != null; t = t.parent)
            if (t.gameObject == MainUI.manager.panelSettings) return o.activeInHierarchy && t.GetComponent<Animation>().lastPlayed == "PanelRightCenter";
        return o.activeInHierarchy;
    }

    // Each active text and button, as the screen shows them.
    void Screen()
    {
        if (Player.controller != null) output.WriteLine("hero on " + Player.controller.currentPlayerTile);
        foreach (GameObject o in Engine.Objects.Where(Shown))
        {
            Text text = o.GetComponent<Text>();
            TextMesh mesh = o.GetComponent<TextMesh>();
            MeshRenderer renderer = o.GetComponent<MeshRenderer>();
            Button button = o.GetComponent<Button>();
            // A button prints as its name in brackets. Its label is a child object and prints on
            // its own indented line when the loop reaches it.
            if (button != null && button.enabled) output.WriteLine("[" + o.name + "]");
            // Line breaks become spaces so each text stays on one output line; "DISABLE\nSHADOWS"
            // prints as "DISABLE SHADOWS".
            if (text != null && text.text != "") output.WriteLine("  " + text.text.Replace("\n", " "));
            // A mesh text whose renderer is disabled is skipped. The tutorial text starts that
            // way, so it is not printed until its renderer is enabled.
            if (mesh != null && mesh.text != "" && (renderer == null || renderer.enabled)) output.WriteLine("  " + mesh.text + "  (" + o.transform.position + ")");
        }
    }
}
