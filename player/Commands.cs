/*
 * Turns a typed line into simulated input for the engine host and returns the text to print. Run
 * wraps Execute, which dispatches on the first word. Click and doubleclick find their target
 * through Find and drive the mouse one frame per press and per release. Show lists the active
 * objects with #ids taken from the same EngineHost.SceneObjects order that Find indexes. The
 * static load counter is bumped on every sceneLoaded, which lets Run keep stepping frames after a
 * command loads a scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// The typed commands: click, doubleclick, key, wait, show. Each returns what it prints.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Scene loads since the class was initialised; Run only compares values taken before and
        /// after, so the absolute count does not matter.
        /// </summary>
        private static int loads;

        static Commands()
        {
            SceneManager.sceneLoaded += (scene, mode) => loads++;
        }

        /// <summary>
        /// Runs the command; a scene it switched to has started (run its first frame) when it returns,
        /// as Unity shows no scene before its Start.
        /// </summary>
        public static string Run(string line)
        {
            int seen = loads;
            string answer = Execute(line);
            // Repeats until a frame passes with no new load. If a click loads a scene, loads goes
            // from 3 to 4 and one frame runs; if that frame loads yet another scene, the loop runs
            // again.
            while (seen != loads)
            {
                seen = loads;
                EngineHost.Frame();
            }
            return answer;
        }

        private static string Execute(string line)
        {
            // At most two parts, so an argument with spaces such as "Apple juice" stays whole; the
            // remainder is trimmed below. A blank line gives no words and prints nothing.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "click":
                    return Click(arg, 1);
                case "doubleclick":
                    return Click(arg, 2);
                case "key":
                    if (arg != "up" && arg != "down")
                        return "usage: key up|down";
                    EngineHost.PressKey(arg == "up" ? KeyCode.UpArrow : KeyCode.DownArrow);
                    EngineHost.Frame();
                    return "";
                case "wait":
                    // InvariantCulture fixes the decimal separator as a dot, e.g. "wait 0.5"; text
                    // that is not a number makes float.Parse throw, and Execute does not catch it.
                    EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    return "";
                case "show":
                    return Show();
                default:
                    return "commands: click <object>, doubleclick <object>, key up|down, wait <seconds>, show, quit";
            }
        }

        /// <summary>
        /// An active object by name, by path a/b/c, or by #id as `show` lists it.
        /// </summary>
        public static GameObject Find(string what)
        {
            List<GameObject> objects = EngineHost.SceneObjects.ToList();
            if (what.StartsWith("#"))
            {
                // The #id counts every scene object, active or not, exactly as Show numbers them;
                // an id outside the list gives null.
                int id = int.Parse(what.Substring(1));
                return id >= 0 && id < objects.Count ? objects[id] : null;
            }
            string[] path = what.Split('/');
            // The last path segment is compared with the object and earlier ones with its
            // ancestors, so "Tower1/Big" matches without naming the root.
            return objects.FirstOrDefault(o => o.activeInHierarchy && Matches(o.transform, path, path.Length - 1));
        }

        private static bool Matches(Transform t, string[] path, int i)
        {
            if (t == null || t.name != path[i])
                return false;
            // Reaching segment 0 ends the check; ancestors above it are not compared.
            return i == 0 || Matches(t.parent, path, i - 1);
        }

        private static string Click(string what, int times)
        {
            GameObject target = Find(what);
            if (target == null)
                return "no active object " + what;
            Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
            // Each click is a press frame followed by a release frame, so doubleclick spends four
            // frames.
            for (int i = 0; i < times; i++)
            {
                EngineHost.SetMouse(screen, true);
                EngineHost.Frame();
                EngineHost.SetMouse(screen, false);
                EngineHost.Frame();
            }
            return "";
        }

        private static string Show()
        {
            StringBuilder text = new StringBuilder();
            int id = 0;
            foreach (GameObject o in EngineHost.SceneObjects)
            {
                if (o.activeInHierarchy)
                {
                    Vector3 p = o.transform.position;
                    // The 0.## format prints at most two decimals, e.g. 2.5 and -3.
                    text.AppendFormat(CultureInfo.InvariantCulture, "#{0} {1} ({2:0.##}, {3:0.##})", id, o.name, p.x, p.y);
                    ObjectSequence sequence = o.GetComponent<ObjectSequence>();
                    if (sequence != null && sequence.CurrentChild != null)
                        text.Append(" shows " + sequence.CurrentChild.name);
                    text.AppendLine();
                }
                // The id also advances past inactive objects, so it stays equal to the index Find
                // uses for #id.
                id++;
            }
            // TrimEnd drops the last newline; with no active object the result is empty and
            // nothing is printed.
            return text.ToString().TrimEnd();
        }
    }
}
