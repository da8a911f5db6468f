using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    // Helpers the scene builders use: objects by path, labels, buttons wired as Unity's inspector wires them.
    public static class Build
    {
        // Finds or creates the object at the path below the parent (UI objects get a RectTransform).
        public static GameObject Node(GameObject parent, string path, params Type[] components)
        {
            GameObject node = parent;
            foreach (string part in path.Split('/'))
            {
                Transform found = node.transform.Find(part);
                if (found != null) { node = found.gameObject; continue; }
                GameObject child = node.transform is RectTransform ? new GameObject(part, typeof(RectTransform)) : new GameObject(part);
                child.transform.SetParent(node.transform, false);
                node = child;
            }
            foreach (Type t in components) node.AddComponent(t);
            return node;
        }

        public static GameObject Root(string name, bool ui = false, params Type[] components)
        {
            GameObject root = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            foreach (Type t in components) root.AddComponent(t);
            return root;
        }

        public static GameObject At(GameObject parent, string path, float x, float y, float z)
        {
            GameObject node = Node(parent, path);
            node.transform.localPosition = new Vector3(x, y, z);
            return node;
        }

        public static T Add<T>(GameObject parent, string path) where T : Component
        {
            return Node(parent, path).AddComponent<T>();
        }

        public static Text Label(GameObject parent, string path, string text = "")
        {
            Text label = Add<Text>(parent, path);
            label.text = text;
            return label;
        }

        public static Button Btn(GameObject parent, string path, UnityEngine.Object target, string method, object argument = null)
        {
            Button button = Add<Button>(parent, path);
            if (target != null) button.onClick.AddPersistentListener(target, method, argument);
            return button;
        }

        // A held button: pressing it is the Button's onClick, letting go its Release.
        public static Button Held(GameObject parent, string path, UnityEngine.Object target, string down, string up)
        {
            Button button = Btn(parent, path, target, down);
            button.gameObject.AddComponent<Release>().onRelease.AddPersistentListener(target, up);
            return button;
        }

        public static Toggle Switch(GameObject parent, string path, bool isOn, UnityEngine.Object target, string method, object argument = null)
        {
            Toggle toggle = Add<Toggle>(parent, path);
            toggle.isOn = isOn;
            toggle.onValueChanged.AddPersistentListener(target, method, argument);
            return toggle;
        }

        public static GameObject Hidden(GameObject parent, string path)
        {
            GameObject node = Node(parent, path);
            node.SetActive(false);
            return node;
        }

        public static AudioSource Sound(GameObject go, string clip = null)
        {
            AudioSource source = go.AddComponent<AudioSource>();
            if (clip != null) source.clip = new AudioClip(clip);
            return source;
        }

        public static SphereCollider Sphere(GameObject go, float radius, bool trigger = false)
        {
            SphereCollider sphere = go.AddComponent<SphereCollider>();
            sphere.radius = radius;
            sphere.isTrigger = trigger;
            return sphere;
        }

        public static AudioClip[] Clips(params string[] names)
        {
            return Array.ConvertAll(names, n => new AudioClip(n));
        }

        // A blank placeholder for art.
        public static Texture2D Blank() { return new Texture2D(100, 100); }
        public static Sprite BlankSprite() { return Sprite.Create(Blank(), new Rect(0, 0, 100, 100), new Vector2(0, 0)); }
    }

    // A held button's release, as Unity's EventTrigger sends PointerUp.
    public class Release : MonoBehaviour
    {
        public UnityEvent onRelease = new UnityEvent();
    }
}
