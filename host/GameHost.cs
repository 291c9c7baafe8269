// The start: builds the game's objects (Scene), runs the frame loop and carries out typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The running game. Build makes the scene and signs in; Execute carries out one command
    /// line and returns what it printed (Debug.Log lines go to standard output as they come).
    /// </summary>
    public class GameHost
    {
        const float FrameTime = 0.02f;
        static readonly TimeSpan ServerWait = TimeSpan.FromSeconds(10);

        GameObject mainView;
        bool menuShown;         // ShowGuideView was fired since the menu last became active

        /// <summary>
        /// Builds the scene for a game that talks to the server at <paramref name="server"/>,
        /// as device <paramref name="deviceId"/> (null: the machine's own) on a screen of
        /// width x height, then runs the first frames until the sign-in has been answered.
        /// </summary>
        public static GameHost Build(string server, string deviceId, int width, int height)
        {
            EngineLoop.Reset();
            Application.dataPath = Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory);
            if (!string.IsNullOrEmpty(deviceId)) SystemInfo.deviceUniqueIdentifier = deviceId;
            Screen.SetResolution(width, height, false);
            NetworkManager.Instance.ServerBaseUrl = server.EndsWith("/") ? server : server + "/";

            GameHost host = new GameHost();
            host.mainView = Scene.Build();
            host.Run(FrameTime);
            return host;
        }

        /// <summary>
        /// Carries out one command line (see the README) and returns its output.
        /// </summary>
        public string Execute(string commandLine)
        {
            List<string> a = Split(commandLine);
            if (a.Count == 0 || a[0].StartsWith("#")) return string.Empty;
            try
            {
                switch (a[0])
                {
                    case "wait": Run(a.Count > 1 ? Float(a[1]) : FrameTime); return string.Empty;
                    case "show": Need(a, 2); return Show(a[1]);
                    case "get": Need(a, 3); return Format(GetMember(Target(a[1]), a[2]));
                    case "set": Need(a, 4); SetMember(Target(a[1]), a[2], a[3]); return string.Empty;
                    case "tap": Need(a, 3); Tap(Float(a[1]), Float(a[2])); return string.Empty;
                    case "drag": Need(a, 5); Drag(Float(a[1]), Float(a[2]), Float(a[3]), Float(a[4])); return string.Empty;
                    case "pinch": Need(a, 3); Pinch(Float(a[1]), Float(a[2])); return string.Empty;
                    case "pointer": Need(a, 5); Pointer(Object(a[1]), a[2], Float(a[3]), Float(a[4])); return string.Empty;
                    case "dragdrop": Need(a, 3); DragDrop(Object(a[1]), Object(a[2])); return string.Empty;
                    default: Need(a, 2); return Click(a[0], a[1], a.GetRange(2, a.Count - 2));
                }
            }
            catch (CommandException e)
            {
                return e.Message;
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                return "error: " + e.GetType().Name + ": " + e.Message;
            }
        }

        // ------------------------------------------------------------ the frame loop

        /// <summary>
        /// Runs frames for that much game time (at least one frame), then keeps running them
        /// until no server call or background work is in flight (at most 10 s of real time).
        /// </summary>
        void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Frame();
            Settle();
        }

        /// <summary>
        /// Runs frames until no work is in flight; when an answer came in meanwhile, one frame
        /// more, so that what Update draws from it is drawn.
        /// </summary>
        void Settle()
        {
            Stopwatch clock = Stopwatch.StartNew();
            bool waited = false;
            while (!EngineLoop.Idle || waited)
            {
                if (clock.Elapsed > ServerWait)
                {
                    Console.WriteLine("(still waiting for the server after " + ServerWait.TotalSeconds + " s)");
                    return;
                }
                waited = !EngineLoop.Idle;
                if (waited) Thread.Sleep(2);
                Frame();
            }
        }

        void Frame()
        {
            try
            {
                EngineLoop.Frame();
            }
            catch (Exception e)
            {
                Console.WriteLine("error in frame: " + e);
            }
            WatchMenu();
        }

        /// <summary>
        /// Unity fires MainView.ShowGuideView from the menu's show animation. Here it is fired
        /// once the menu is active and no server call is in flight (the sign-in has been answered
        /// or has failed; a failed one leaves no session, which ShowGuideView treats as retired),
        /// and again each time the menu becomes active again.
        /// </summary>
        void WatchMenu()
        {
            if (!mainView || !mainView.activeInHierarchy)
            {
                menuShown = false;
                return;
            }
            if (menuShown || !EngineLoop.Idle) return;
            menuShown = true;
            mainView.GetComponent<MainView>().ShowGuideView();
        }

        // ------------------------------------------------------------ targets

        /// <summary>
        /// The active object named <paramref name="path"/> ("Name" or "Name/child/child"; a part
        /// "name#2" takes the third active child of that name), or null.
        /// </summary>
        static GameObject FindObject(string path)
        {
            string[] parts = path.Split('/');
            GameObject go = GameObject.Find(parts[0]);
            for (int i = 1; go != null && i < parts.Length; i++)
            {
                string name = parts[i];
                int index = 0;
                int hash = name.LastIndexOf('#');
                if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
                go = ActiveChild(go.transform, name, index);
            }
            return go;
        }

        static GameObject ActiveChild(Transform parent, string name, int index)
        {
            foreach (Transform t in parent.GetComponentsInChildren<Transform>())
            {
                if (t.parent == parent && t.name == name && t.gameObject.activeInHierarchy && index-- == 0)
                    return t.gameObject;
            }
            return null;
        }

        static GameObject Object(string path)
        {
            GameObject go = FindObject(path);
            if (go == null) throw new CommandException("no active object " + path);
            return go;
        }

        /// <summary>
        /// The things a command may address under <paramref name="name"/>: the components of the
        /// active object of that name and the object itself (a Unity button may call its
        /// SetActive), else a hidden child "parent/name" of an active object (the object only), else
        /// the Instance of the singleton class of that name.
        /// </summary>
        static List<object> Target(string name)
        {
            List<object> targets = new List<object>();
            GameObject go = FindObject(name);
            if (go != null)
            {
                targets.AddRange(go.GetComponents<Component>());
                targets.Add(go);
                return targets;
            }
            // a hidden child of an active object: a Unity button there may still call its SetActive
            // (the chest view's "next" button hides and shows it again)
            int slash = name.LastIndexOf('/');
            GameObject parent = slash > 0 ? FindObject(name.Substring(0, slash)) : null;
            Transform hidden = parent == null ? null : parent.transform.Find(name.Substring(slash + 1));
            if (hidden != null)
            {
                targets.Add(hidden.gameObject);
                return targets;
            }
            Type type = typeof(GameManager).Assembly.GetType(name);
            PropertyInfo instance = type == null ? null : type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            if (instance == null) throw new CommandException("no active object or singleton " + name);
            targets.Add(instance.GetValue(null));
            return targets;
        }

        // ------------------------------------------------------------ click, set, get

        string Click(string target, string method, List<string> args)
        {
            foreach (object o in Target(target))
            {
                foreach (MethodInfo m in o.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
                {
                    if (m.Name != method || m.GetParameters().Length != args.Count) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    object[] values = new object[ps.Length];
                    for (int i = 0; i < ps.Length; i++) values[i] = Convert(args[i], ps[i].ParameterType);
                    object result = m.Invoke(m.IsStatic ? null : o, values);
                    Run(FrameTime);
                    return m.ReturnType == typeof(void) || result == null ? string.Empty : Format(result);
                }
            }
            throw new CommandException("no public method " + method + " with " + args.Count + " argument(s) on " + target);
        }

        static object GetMember(List<object> targets, string path)
        {
            string[] parts = path.Split('.');
            foreach (object o in targets)
            {
                MemberInfo first = Member(o.GetType(), parts[0]);
                if (first == null) continue;
                object value = o;
                foreach (string part in parts)
                {
                    if (value == null) return null;
                    value = Read(value, part);
                }
                return value;
            }
            throw new CommandException("no public field " + parts[0]);
        }

        static void SetMember(List<object> targets, string name, string text)
        {
            foreach (object o in targets)
            {
                MemberInfo m = Member(o.GetType(), name);
                if (m is FieldInfo)
                {
                    FieldInfo f = (FieldInfo)m;
                    f.SetValue(o, Convert(text, f.FieldType));
                    return;
                }
                if (m is PropertyInfo && ((PropertyInfo)m).CanWrite)
                {
                    PropertyInfo p = (PropertyInfo)m;
                    p.SetValue(o, Convert(text, p.PropertyType));
                    return;
                }
            }
            throw new CommandException("no public field " + name);
        }

        static MemberInfo Member(Type type, string name)
        {
            FieldInfo f = type.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            if (f != null) return f;
            return type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
        }

        static object Read(object o, string name)
        {
            MemberInfo m = Member(o.GetType(), name);
            if (m is FieldInfo) return ((FieldInfo)m).GetValue(o);
            if (m is PropertyInfo) return ((PropertyInfo)m).GetValue(o);
            throw new CommandException("no public field " + name + " on " + o.GetType().Name);
        }

        static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return float.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return text == "1" || (text != "0" && bool.Parse(text));
            if (type.IsEnum) return Enum.Parse(type, text, true);
            throw new CommandException("cannot give a " + type.Name + " from the command line");
        }

        /// <summary>A value as text: lists item by item, plain data objects field by field.</summary>
        static string Format(object value)
        {
            return Format(value, 0);
        }

        static string Format(object value, int depth)
        {
            if (value == null) return "null";
            if (value is string) return (string)value;
            if (value is float) return ((float)value).ToString(CultureInfo.InvariantCulture);
            if (value is UnityEngine.Object) return ((UnityEngine.Object)value).name;
            Type type = value.GetType();
            if (value is IEnumerable && depth < 2)
            {
                List<string> items = new List<string>();
                foreach (object item in (IEnumerable)value) items.Add(Format(item, depth + 1));
                return "[" + string.Join(", ", items) + "]";
            }
            if (type.IsClass && depth < 2 && type.Assembly == typeof(GameManager).Assembly)
            {
                List<string> fields = new List<string>();
                foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                    fields.Add(f.Name + "=" + Format(f.GetValue(value), depth + 1));
                return "{" + string.Join(", ", fields) + "}";
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
                return Format(type.GetProperty("Key").GetValue(value), depth) + ": " + Format(type.GetProperty("Value").GetValue(value), depth);
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        // ------------------------------------------------------------ touches and pointer events

        static Touch Finger(int id, Vector2 position, TouchPhase phase)
        {
            Touch t = new Touch();
            t.fingerId = id;
            t.position = position;
            t.phase = phase;
            return t;
        }

        /// <summary>Feeds one frame of touches.</summary>
        void Touches(params Touch[] touches)
        {
            Input.SetTouches(touches);
            Frame();
        }

        void Tap(float x, float y)
        {
            Vector2 p = new Vector2(x, y);
            Touches(Finger(0, p, TouchPhase.Began));
            Touches(Finger(0, p, TouchPhase.Ended));
            Touches();
            Settle();
        }

        const int Steps = 10;   // frames a drag or pinch moves over

        void Drag(float x1, float y1, float x2, float y2)
        {
            Vector2 from = new Vector2(x1, y1);
            Vector2 step = new Vector2((x2 - x1) / Steps, (y2 - y1) / Steps);
            Touches(Finger(0, from, TouchPhase.Began));
            for (int i = 1; i <= Steps; i++)
                Touches(Finger(0, from + step * i, TouchPhase.Moved));
            Touches(Finger(0, from + step * Steps, TouchPhase.Ended));
            Touches();
            Settle();
        }

        void Pinch(float d1, float d2)
        {
            Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
            float step = (d2 - d1) / Steps;
            Vector2 half = new Vector2(d1 / 2f, 0);
            Touches(Finger(0, center - half, TouchPhase.Began), Finger(1, center + half, TouchPhase.Began));
            for (int i = 1; i <= Steps; i++)
            {
                half = new Vector2((d1 + step * i) / 2f, 0);
                Touches(Finger(0, center - half, TouchPhase.Moved),
                        Finger(1, center + half, TouchPhase.Moved));
            }
            Touches(Finger(0, center - half, TouchPhase.Ended), Finger(1, center + half, TouchPhase.Ended));
            Touches();
            Settle();
        }

        void Pointer(GameObject target, string what, float x, float y)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = new Vector2(x, y);
            if (what == "down") ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            else if (what == "drag") ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler);
            else if (what == "up") ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            else throw new CommandException("pointer: down, drag or up, not " + what);
            Run(FrameTime);
        }

        /// <summary>A UI drag of <paramref name="source"/> dropped onto <paramref name="target"/>.</summary>
        void DragDrop(GameObject source, GameObject target)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.pointerDrag = source;
            ExecuteEvents.Execute(source, data, ExecuteEvents.beginDragHandler);
            ExecuteEvents.Execute(source, data, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerEnterHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.dropHandler);
            ExecuteEvents.Execute(source, data, ExecuteEvents.endDragHandler);
            Run(FrameTime);
        }

        // ------------------------------------------------------------ show

        /// <summary>The active objects under the target as an indented tree, with what they display.</summary>
        static string Show(string path)
        {
            GameObject root = Object(path);
            StringBuilder sb = new StringBuilder();
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                int depth = 0;
                for (Transform p = t; p != root.transform; p = p.parent) depth++;
                sb.Append(' ', depth * 2).Append(t.name);

                InputField input = t.GetComponent<InputField>();
                if (input != null) sb.Append(" input=\"").Append(input.text).Append('"');
                Text text = t.GetComponent<Text>();
                if (text != null) sb.Append(" \"").Append(text.text).Append('"');
                Image image = t.GetComponent<Image>();
                if (image != null)
                {
                    Sprite sprite = image.overrideSprite != null ? image.overrideSprite : image.sprite;
                    if (sprite != null) sb.Append(" [").Append(sprite.name).Append(']');
                }
                Slider slider = t.GetComponent<Slider>();
                if (slider != null) sb.Append(" value=").Append(slider.value.ToString("0.###", CultureInfo.InvariantCulture));
                Scrollbar bar = t.GetComponent<Scrollbar>();
                if (bar != null) sb.Append(" value=").Append(bar.value.ToString("0.###", CultureInfo.InvariantCulture));
                Animator animator = t.GetComponent<Animator>();
                if (animator != null && animator.LastTrigger != null) sb.Append(" trigger=").Append(animator.LastTrigger);
                sb.Append('\n');
            }
            return sb.ToString().TrimEnd('\n');
        }

        // ------------------------------------------------------------ parsing

        /// <summary>Words separated by spaces; "double quotes" keep spaces in one word.</summary>
        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = null;
            bool quoted = false;
            foreach (char ch in line ?? string.Empty)
            {
                if (ch == '"') { quoted = !quoted; if (word == null) word = new StringBuilder(); continue; }
                if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (word != null) words.Add(word.ToString());
                    word = null;
                    continue;
                }
                if (word == null) word = new StringBuilder();
                word.Append(ch);
            }
            if (word != null) words.Add(word.ToString());
            return words;
        }

        static float Float(string text)
        {
            float f;
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                throw new CommandException("not a number: " + text);
            return f;
        }

        static void Need(List<string> a, int count)
        {
            if (a.Count < count) throw new CommandException(a[0] + ": too few arguments");
        }

        /// <summary>A mistake in a command line, reported as one line.</summary>
        class CommandException : Exception
        {
            public CommandException(string message) : base(message) { }
        }
    }
}
