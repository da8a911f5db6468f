// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): state holders; events call their listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // A call set up in the scene (Unity's inspector): target, method name and an optional fixed argument.
        internal class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
        }

        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument });
        }

        // Host-facing: the calls set up in the scene, as target, method name and fixed argument.
        public IEnumerable<(Object target, string method, object argument)> PersistentCalls()
        {
            return persistentCalls.Select(c => (c.target, c.method, c.argument));
        }

        protected void InvokePersistent(object dynamicArgument, bool hasDynamic)
        {
            foreach (PersistentCall call in persistentCalls.ToList())
            {
                if (!call.target) continue;
                bool fixedArg = call.argument != null;
                MethodInfo m = Messages.Find(call.target.GetType(), call.method, fixedArg || hasDynamic ? 1 : 0);
                if (m == null) { Debug.LogError("Method " + call.method + " not found on " + call.target.GetType().Name); continue; }
                Messages.Call(call.target, m, fixedArg || hasDynamic ? new[] { fixedArg ? call.argument : dynamicArgument } : new object[0]);
            }
        }

        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (PersistentCall c in persistentCalls)
            {
                object arg = c.argument is Object o && map.TryGetValue(o, out Object mo) ? mo : c.argument;
                Object target = c.target != null && map.TryGetValue(c.target, out Object mt) ? mt : c.target;
                copy.AddPersistentListener(target, c.method, arg);
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction call in calls.ToList())
            {
                try { call(); }
                catch (Exception e) { Engine.Report(e); }
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (UnityAction<T0> call in calls.ToList())
            {
                try { call(arg0); }
                catch (Exception e) { Engine.Report(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool isOnValue;

        public bool isOn
        {
            get { return isOnValue; }
            set { if (isOnValue != value) { isOnValue = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<string> options = new List<string>();
        int valueField;

        public int value
        {
            get { return valueField; }
            set { if (valueField != value) { valueField = value; onValueChanged.Invoke(value); } }
        }

        public void ClearOptions() { options.Clear(); }
        public void AddOptions(List<string> newOptions) { options.AddRange(newOptions); }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize;
    }
}
