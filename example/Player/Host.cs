using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CyreRa;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    // Plays the part of the Unity player: builds the scenes, runs the frame loop and delivers the player's taps and keys.
    public class Host
    {
        public readonly List<GameObject> popups = new List<GameObject>();
        readonly TextWriter output;

        public Host(string dataDir, int seed, TextWriter output = null, TextWriter log = null)
        {
            this.output = output ?? Console.Out;
            Engine.Out = this.output;
            Engine.Log = log ?? Console.Error;
            Engine.Reset(dataDir, seed, typeof(Singleton<>).Assembly, typeof(MainManager).Assembly);
            Engine.RegisterScene("Splash", () => MenuScene.Splash(this));
            Engine.RegisterScene("Menu", () => MenuScene.Menu(this));
            foreach (Maps map in Enum.GetValues(typeof(Maps)))
            {
                Maps m = map;
                Engine.RegisterScene(m.ToString(), () => MapScene.Build(this, m));
            }
            Prefabs.Register();
            Engine.LoadScene("Splash");
        }

        // Runs one command line; false when the player quits.
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) return true;
            string[] parts = line.Split(' ', 2);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "call": Call(rest); break;
                case "click": Click(rest); break;
                case "install": Sharing.Install(rest); break;
                case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest)); break;
                case "wait": Engine.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
                case "pause": Engine.ApplicationPause(true); Engine.Frame(); break;
                case "resume": Engine.ApplicationPause(false); Engine.Frame(); break;
                case "show": Show(); break;
                case "quit": return false;
                default: output.WriteLine("unknown command: " + parts[0]); break;
            }
            return !Engine.quitRequested;
        }

        // Runs the listener of a shown, interactable control whose scene-wired call targets a component of that type and that method.
        void Call(string text)
        {
            string[] parts = text.Split(' ', 3);
            string method = parts.Length > 1 ? parts[1] : "";
            string argument = parts.Length > 2 ? parts[2] : null;
            if (parts[0] == "PGS" && method == "ClaimQuestMilestone" && argument != null)
            {
                PGS.Instance.ClaimQuestMilestone(argument);   // the Play Games stand-in's own quest screen
                Engine.Frame();
                return;
            }
            foreach (var (control, events) in Controls())
                foreach (var (target, name, fixedArgument) in events.PersistentCalls())
                {
                    if (!target || target.GetType().Name != parts[0] || name != method) continue;
                    if (fixedArgument != null && argument != null && !Matches(fixedArgument, argument)) continue;
                    if (!Tap(control, fixedArgument == null ? argument : null)) continue;
                    Engine.Frame();
                    return;
                }
            // The NGUI car grid centres on the child a drag leaves in the middle.
            foreach (UICenterOnChild grid in UnityEngine.Object.FindObjectsOfType<UICenterOnChild>())
            {
                GameObject child = argument == null ? null : Find(argument);
                if (grid.onCenter == null || grid.onCenter.Target.GetType().Name != parts[0] || grid.onCenter.Method.Name != method) continue;
                if (child == null || child.transform.parent != grid.transform || !Shown(child)) continue;
                grid.onCenter(child);
                Engine.Frame();
                return;
            }
            output.WriteLine("no control calls " + parts[0] + "." + method);
        }

        // Every UnityEvent of a shown, interactable component: Button, Toggle, Dropdown, a held button's release.
        IEnumerable<(Component, UnityEventBase)> Controls()
        {
            foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
            {
                Selectable selectable = c.GetComponent<Selectable>();
                if (!Shown(c.gameObject) || (selectable != null && !selectable.interactable)) continue;
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (f.GetValue(c) is UnityEventBase events) yield return (c, events);
            }
        }

        // A fixed argument wired in the scene: an object at that path, or a value written so.
        bool Matches(object fixedArgument, string text)
        {
            if (!(fixedArgument is UnityEngine.Object o)) return fixedArgument.ToString() == text;
            GameObject found = Find(text);
            return found != null && (o == found || (o is Component c && c.gameObject == found));
        }

        // What a tap does to the control; a Toggle or Dropdown takes the value given.
        static bool Tap(Component control, string value)
        {
            switch (control)
            {
                case Button button when value == null: button.onClick.Invoke(); return true;
                case Release release when value == null: release.onRelease.Invoke(); return true;
                case Toggle toggle when value == null: toggle.isOn = !toggle.isOn; return true;
                case Toggle toggle when bool.TryParse(value, out bool isOn): toggle.isOn = isOn; return true;
                case Dropdown dropdown when int.TryParse(value, out int index): dropdown.value = index; return true;
            }
            return false;
        }

        // The children of a parent, or the scene's roots (active ones first).
        static IEnumerable<Transform> Children(Transform parent)
        {
            return parent != null ? parent.Cast<Transform>() : Engine.Roots().OrderBy(r => !r.activeInHierarchy).Select(r => r.transform);
        }

        // A scene path: a root object's name, then the names below it; a segment Name#N is the N-th of that name.
        public GameObject Find(string path)
        {
            Transform found = null;
            foreach (string segment in path.Split('/'))
            {
                string name = segment;
                int n = 1, mark = segment.LastIndexOf('#');
                if (mark > 0 && int.TryParse(segment.Substring(mark + 1), out int k)) { name = segment.Substring(0, mark); n = k; }
                found = Children(found).Where(t => t.name == name).Skip(n - 1).FirstOrDefault();
                if (found == null) return null;
            }
            return found.gameObject;
        }

        void Click(string path)
        {
            GameObject target = Find(path);
            Selectable control = target == null ? null : (Selectable)target.GetComponent<Button>() ?? target.GetComponent<Toggle>();
            if (control == null || !Shown(target) || !control.interactable) { output.WriteLine("no button to tap at " + path); return; }
            Tap(control, null);
            Engine.Frame();
        }

        bool Shown(GameObject go)
        {
            if (!go.activeInHierarchy) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
                if (IsClosedPopup(t.gameObject)) return false;
            return true;
        }

        // The path Find takes back: the second and later of a name as Name#2, Name#3...
        static string PathOf(Transform t)
        {
            int n = Children(t.parent).Where(s => s.name == t.name).ToList().IndexOf(t) + 1;
            string name = n > 1 ? t.name + "#" + n : t.name;
            return t.parent == null ? name : PathOf(t.parent) + "/" + name;
        }

        bool IsClosedPopup(GameObject go)
        {
            return popups.Contains(go) && go.GetComponent<Animator>().lastPlayed != "PopupOpen";
        }

        // Prints the screen: every active Text and Toggle with its path, and each popup's last animator state.
        public void Show()
        {
            output.WriteLine("scene " + Engine.sceneName);
            foreach (GameObject root in Engine.Roots().ToList()) ShowTexts(root);
            foreach (GameObject popup in popups.Where(p => p))
            {
                string state = popup.GetComponent<Animator>().lastPlayed;
                if (state != null) output.WriteLine("popup " + popup.name + ": " + state);
            }
        }

        void ShowTexts(GameObject go)
        {
            if (!go.activeInHierarchy || IsClosedPopup(go)) return;
            Text text = go.GetComponent<Text>();
            if (text != null && text.text != "") output.WriteLine("  " + PathOf(go.transform) + " = " + text.text);
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null) output.WriteLine("  " + PathOf(go.transform) + " = " + (toggle.isOn ? "on" : "off"));
            foreach (Transform child in go.transform) ShowTexts(child.gameObject);
        }
    }
}
