using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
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

        // A button whose OnClick calls that method on the active component of that type.
        void Call(string text)
        {
            string[] parts = text.Split(' ', 3);
            string argument = parts.Length > 2 ? parts[2] : null;
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(MainManager).Assembly || a == typeof(Singleton<>).Assembly)
                .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == parts[0]);
            if (type == null || parts.Length < 2) { output.WriteLine("no such type: " + parts[0]); return; }
            object target = null;
            if (typeof(Component).IsAssignableFrom(type))
            {
                target = UnityEngine.Object.FindObjectOfType(type);
                if (target == null) { output.WriteLine("no active " + type.Name); return; }
            }
            else target = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                if (m.Name != parts[1] || m.GetParameters().Length != (argument == null ? 0 : 1)) continue;
                if (!m.IsStatic && target == null) continue;
                object[] args = argument == null ? new object[0] : new[] { Convert(argument, m.GetParameters()[0].ParameterType) };
                if (args.Length == 1 && args[0] == null) continue;
                try { m.Invoke(m.IsStatic ? null : target, BindingFlags.DoNotWrapExceptions, null, args, null); }
                catch (Exception e) { Engine.Report(e); }
                Engine.Frame();
                return;
            }
            output.WriteLine("no method " + type.Name + "." + parts[1] + (argument == null ? "()" : "(" + argument + ")"));
        }

        object Convert(string text, Type type)
        {
            try
            {
                if (type == typeof(GameObject)) return Find(text);
                if (typeof(Component).IsAssignableFrom(type)) return Find(text)?.GetComponent(type);
                if (type.IsEnum) return Enum.Parse(type, text);
                return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception) { return null; }
        }

        // A scene path: a root object's name, then the names below it.
        public GameObject Find(string path)
        {
            string[] parts = path.Split('/', 2);
            foreach (GameObject root in Engine.Roots().OrderBy(r => !r.activeInHierarchy))
            {
                if (root.name != parts[0]) continue;
                Transform found = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (found != null) return found.gameObject;
            }
            return null;
        }

        void Click(string path)
        {
            Button button = Find(path)?.GetComponent<Button>();
            if (button == null || !button.gameObject.activeInHierarchy || !button.interactable) { output.WriteLine("no button to tap at " + path); return; }
            button.onClick.Invoke();
            Engine.Frame();
        }

        static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        bool IsClosedPopup(GameObject go)
        {
            return popups.Contains(go) && go.GetComponent<Animator>().lastPlayed != "PopupOpen";
        }

        // Prints the screen: every active Text with its path, and each popup's last animator state.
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
            foreach (Transform child in go.transform) ShowTexts(child.gameObject);
        }
    }
}
