// The host example that does the engine's part: it registers the scenes (Scenes.cs), runs the frame loop
// in real time and takes typed commands on standard input as the player's input and screen.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

namespace ColorGarden.Host
{
    internal static class Program
    {
        /// <summary>
        /// Each frame moves game time on by 1/60 s, so Run turns seconds into frames: "wait 0.5"
        /// runs 30 frames.
        /// </summary>
        private const float FrameTime = 1f / 60f;
        private const string Usage = "commands: tap <object name or path>[#n] | wait <seconds> | send <object> <method> <argument> | show | quit";

        /// <summary>
        /// The stopwatch starts with the class; _due is the game time run so far, and Frame
        /// compares the two to know how long to sleep.
        /// </summary>
        private static readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        private static TimeSpan _due;

        private static void Main(string[] args)
        {
            int port = 5080;
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // When no local application data folder is reported, the empty path falls back to a
            // fixed folder under /tmp.
            string data = local == "" ? "/tmp/colorgarden" : Path.Combine(local, "ColorGarden");
            // Arguments are read in flag and value pairs, so an unknown flag is skipped together
            // with its value, and a last flag with no value is ignored.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        // int.Parse throws on a port that is not a number, which ends the program
                        // before any scene loads.
                        port = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                        break;
                    case "--data":
                        data = args[i + 1];
                        break;
                    case "--lang":
                        // Only "CN", in any case, selects Chinese; any other value gives English.
                        Application.systemLanguage = args[i + 1].ToUpperInvariant() == "CN" ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
                        break;
                }
            }
            // The folder is created before persistentDataPath points at it, so saves made during
            // the first scene find it.
            Directory.CreateDirectory(data);
            Application.persistentDataPath = data;
            Application.platform = RuntimePlatform.Android;

            // Scenes must be registered before LoadScene(0) loads the first one, Init; the 0.1 s
            // run that follows is 6 frames, letting the start-up settle before input is read.
            Scenes.Register(port);
            SceneManager.LoadScene(0);
            Run(0.1f);

            // Lines are read on their own thread; between commands the frames keep running.
            var commands = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    commands.Add(line);
                }
                // Ending input completes the collection, so IsCompleted turns true once the queued
                // lines are taken and the loop below ends.
                commands.CompleteAdding();
            });
            // As a background thread, the reader does not keep the process alive after Main
            // returns on quit.
            reader.IsBackground = true;
            reader.Start();
            while (!commands.IsCompleted)
            {
                // TryTake without a timeout returns at once; with no line waiting, one paced frame
                // runs, so the loop sleeps in Frame rather than spinning.
                if (!commands.TryTake(out string line))
                {
                    Frame();
                }
                else if (!Execute(line.Trim()))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Runs one command; false on quit.
        /// </summary>
        private static bool Execute(string line)
        {
            // With a count of 2 the line splits into the command word and everything after it, so
            // a tap target or send argument may hold spaces.
            string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts.Length > 0 ? parts[0] : "")
            {
                // An empty line does nothing.
                case "":
                    return true;
                case "quit":
                    return false;
                case "show":
                    var output = new StringBuilder();
                    foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                    {
                        Show(root.transform, 0, output);
                    }
                    Console.Write(output.Length > 0 ? output.ToString() : "(nothing to show)\n");
                    return true;
                // A wait whose number does not parse matches no case and prints the usage.
                case "wait" when float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    Run(seconds);
                    return true;
                case "tap" when rest != "":
                    Tap(rest);
                    // Each tap and send is followed by 0.1 s of frames, so its effect shows before
                    // the next command is read.
                    Run(0.1f);
                    return true;
                // Send needs an object and a method; the third split part keeps the whole argument
                // with its spaces, and a missing argument is sent as an empty string.
                case "send" when rest.Split(' ').Length >= 2:
                    string[] call = rest.Split(' ', 3);
                    UnitySendMessage.Send(call[0], call[1], call.Length > 2 ? call[2] : "");
                    Run(0.1f);
                    return true;
                default:
                    Console.WriteLine(Usage);
                    return true;
            }
        }

        /// <summary>
        /// Clicks the object as a player's tap does: every enabled click handler on it, a Button only
        /// when interactable.
        /// </summary>
        private static void Tap(string target)
        {
            // "name#n" taps the n-th match, as clones of one prefab share their name.
            int hash = target.LastIndexOf('#');
            // Only an integer after a '#' that is not the first character picks a match: "Star#2"
            // looks for the second "Star", while "#3" or "a#b" is taken whole as the name, with
            // index 1.
            if (!(hash > 0 && int.TryParse(target.Substring(hash + 1), out int index)))
            {
                index = 1;
                hash = target.Length;
            }
            target = target.Substring(0, hash);
            GameObject go = null;
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                // The index is passed by reference across roots, so matches keep counting from one
                // root to the next; once an object is found, ?? skips the remaining roots.
                go = go ?? Find(root.transform, "", target, ref index);
            }
            IPointerClickHandler[] handlers = go == null ? new IPointerClickHandler[0]
                : go.GetComponents<IPointerClickHandler>().Where(h => ((Behaviour)h).isActiveAndEnabled).ToArray();
            if (handlers.Length == 0)
            {
                Console.WriteLine(go == null ? "not found: " + target : "nothing to tap on " + go.name);
                return;
            }
            Button button = go.GetComponent<Button>();
            // A Button that is not interactable is still clicked, since the Button decides on its
            // own whether to react; the note only reports its state.
            Console.WriteLine("tapped " + go.name + (button != null && !button.IsInteractable() ? " (button not interactable)" : ""));
            var pointer = new PointerEventData(EventSystem.current);
            foreach (IPointerClickHandler handler in handlers)
            {
                try
                {
                    handler.OnPointerClick(pointer);
                }
                catch (Exception e)
                {
                    // Each handler's exception is logged, so the remaining handlers on the object
                    // still run.
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// The index-th active object (counted down), depth first, whose name, path from its root or end of path is <paramref name="target"/>.
        /// </summary>
        private static GameObject Find(Transform t, string parentPath, string target, ref int index)
        {
            // An inactive object hides its whole subtree, so matches under it are not counted
            // toward the index.
            if (!t.gameObject.activeInHierarchy)
            {
                return null;
            }
            string path = parentPath + t.name;
            // The decrement runs only when the name or path matches, so index counts matches
            // alone; a root's path is just its name, and "Canvas/GalleryUI" matches any path
            // ending in "/Canvas/GalleryUI".
            if ((t.name == target || path == target || path.EndsWith("/" + target, StringComparison.Ordinal)) && --index == 0)
            {
                return t.gameObject;
            }
            foreach (Transform child in t.Cast<Transform>().ToArray())
            {
                GameObject found = Find(child, path + "/", target, ref index);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the active subtree with texts and buttons, leaving out branches that have neither.
        /// </summary>
        private static bool Show(Transform t, int depth, StringBuilder output)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return false;
            }
            // Each depth level indents by two spaces.
            var line = new StringBuilder(new string(' ', depth * 2) + t.name);
            Text text = t.GetComponent<Text>();
            TextMeshProUGUI tmp = t.GetComponent<TextMeshProUGUI>();
            InputField input = t.GetComponent<InputField>();
            Button button = t.GetComponent<Button>();
            // Objects with a Button are shown as [button]; [tap] marks other objects that only
            // have a click handler.
            bool tappable = button == null && t.GetComponent<IPointerClickHandler>() != null;
            bool shown = text != null || tmp != null || input != null || button != null || tappable;
            foreach (string s in new[] { text?.text, tmp?.text, input?.text })
            {
                if (s != null)
                {
                    // Newlines are escaped so each object stays on one output line.
                    line.Append(" \"" + s.Replace("\n", "\\n") + "\"");
                }
            }
            if (button != null)
            {
                line.Append(button.IsInteractable() ? " [button]" : " [button][off]");
            }
            if (tappable)
            {
                line.Append(" [tap]");
            }
            // Children are written to their own builder first, so an object is printed only when
            // it or any descendant has something to show, and a bare container still appears above
            // its buttons.
            var children = new StringBuilder();
            foreach (Transform child in t.Cast<Transform>().ToArray())
            {
                shown |= Show(child, depth + 1, children);
            }
            if (shown)
            {
                output.Append(line).Append('\n').Append(children);
            }
            return shown;
        }

        /// <summary>
        /// Runs frames for <paramref name="seconds"/> of game time, paced to the clock.
        /// </summary>
        private static void Run(float seconds)
        {
            // Rounding with a minimum of one frame: 0.1 s gives 6 frames, and 0 s still runs 1.
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// One frame, then a sleep so that game time keeps pace with real time (server answers and
        /// timers arrive as on a device); a late frame does not make the next ones hurry.
        /// </summary>
        private static void Frame()
        {
            EngineLoop.Step(FrameTime);
            _due += TimeSpan.FromSeconds(FrameTime);
            TimeSpan ahead = _due - _clock.Elapsed;
            if (ahead > TimeSpan.Zero)
            {
                // If the frame took 5 ms, about 11.7 ms remain and are slept.
                Thread.Sleep(ahead);
            }
            else
            {
                // After a frame that took 50 ms, _due is reset to the clock, so the next frame
                // sleeps its full 16.7 ms again.
                _due = _clock.Elapsed;
            }
        }
    }
}
