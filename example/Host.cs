using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The engine's part of the game: the scene builders, the frame loop and the typed commands of
    /// the player (one a line, a frame after each). Tests drive it the same way.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Maps a scene name to its builder. Each scene type's Register fills it before
        /// RegisterScenes hands the builders on. Assigning by key means a later Register under the
        /// same name replaces the earlier builder.
        /// </summary>
        public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

        /// <summary>Registers every scene builder with the engine.</summary>
        public static void RegisterScenes()
        {
            // Only types in exactly this namespace are searched, not those in namespaces below it.
            // A type without a public static Register is skipped. One that has it must take no
            // parameters, since it is invoked with none.
            foreach (Type type in typeof(Host).Assembly.GetTypes().Where(t => t.Namespace == "Example.Scenes"))
            {
                MethodInfo register = type.GetMethod("Register", BindingFlags.Public | BindingFlags.Static);
                register?.Invoke(null, null);
            }
            // Builders reach the engine only after every Register has run, so none is missed.
            foreach (KeyValuePair<string, Action> scene in Builders)
            {
                Engine.RegisterScene(scene.Key, scene.Value);
            }
        }

        /// <summary>
        /// Runs one command line. Every command that changes something is followed by one frame
        /// step, and an empty line is a bare step. Show, prefs, quit and an unknown word return at
        /// once without a step. A command short of its arguments throws when it reads the missing
        /// word.
        /// </summary>
        public static string Execute(string line)
        {
            // A run of spaces counts as one separator, and a tab does not separate. Text rejoined
            // later (type, press) therefore comes back with single spaces: "type Name a  b" sets
            // "a b".
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                Engine.Step();
                return string.Empty;
            }
            string result = string.Empty;
            switch (words[0])
            {
                case "scene":
                    SceneManager.LoadScene(words[1]);
                    break;
                case "click":
                    result = Click(Need(words[1]));
                    break;
                case "call":
                    result = Call(words[1], words[2], words.Skip(3).ToArray());
                    break;
                case "type":
                    Need(words[1]).GetComponent<InputField>().text = string.Join(" ", words.Skip(2));
                    break;
                case "tap":
                    // tap x y [button] [seconds]; the button and the hold time default to 0.
                    Tap(new Vector2(Number(words[1]), Number(words[2])), words.Length > 3 ? (int)Number(words[3]) : 0, words.Length > 4 ? Number(words[4]) : 0);
                    break;
                case "press":
                    Facebook.Unity.Example.MenuBase.Press(string.Join(" ", words.Skip(1)));
                    break;
                case "drag":
                    // The second pair is the distance moved, not the end point.
                    Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])));
                    break;
                case "pinch":
                    Pinch(Number(words[1]));
                    break;
                case "wait":
                    Engine.Run(Number(words[1]));
                    break;
                case "show":
                    // Without a path it lists every root.
                    return Show(words.Length > 1 ? Need(words[1]) : null);
                case "prefs":
                    return PlayerPrefsText();
                case "quit":
                    Engine.Quit();
                    return string.Empty;
                default:
                    return "unknown command: " + words[0];
            }
            Engine.Step();
            return result;
        }

        /// <summary>
        /// Invariant culture, so "1.5" reads the same in every locale. Text that is not a number
        /// throws.
        /// </summary>
        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A missing object ends the command with an exception rather than a message.
        /// </summary>
        private static GameObject Need(string path)
        {
            GameObject found = Engine.Find(path);
            if (found == null)
            {
                throw new ArgumentException("no object at " + path);
            }
            return found;
        }

        /// <summary>
        /// Clicks only as a player could. A target that is not a button or toggle, is hidden or is
        /// not interactable gets a message back, not an exception.
        /// </summary>
        private static string Click(GameObject target)
        {
            // Only the first Selectable on the object is looked at.
            Selectable selectable = target.GetComponent<Selectable>();
            if (!(selectable is Button) && !(selectable is Toggle))
            {
                return target.name + " has no button or toggle";
            }
            if (!selectable.isActiveAndEnabled || !selectable.interactable)
            {
                return target.name + " is not active or not interactable";
            }
            (selectable as Button)?.OnPointerClick(null);
            (selectable as Toggle)?.OnPointerClick(null);
            return string.Empty;
        }

        /// <summary>
        /// Calls a public method (static or not), raises a UnityEvent field or sets an instance field, on
        /// the object at a path or on a type (its static member, or its first live object). A static field
        /// is never set: the game's own state (a subscription, the bank) changes only through its code.
        /// </summary>
        private static string Call(string targetName, string memberName, string[] args)
        {
            IEnumerable<object> targets;
            Type staticType = null;
            // A path wins over a type of the same name. Its components are tried in the order
            // GetComponents lists them, and the GameObject itself comes last.
            GameObject byPath = Engine.Find(targetName);
            if (byPath != null)
            {
                targets = byPath.GetComponents<Component>().Cast<object>().Append(byPath);
            }
            else
            {
                // Assembly.GetType needs the full name with its namespace, and the first assembly
                // that resolves it wins.
                staticType = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType(targetName)).FirstOrDefault(t => t != null);
                if (staticType == null)
                {
                    return "no object or type " + targetName;
                }
                // This finds every component of that type under the roots, inactive ones included,
                // with active ones first. False sorts before true and OrderBy is stable, so
                // hierarchy order holds within each group. A type that is not a component has no
                // instances here, only its statics.
                targets = typeof(Component).IsAssignableFrom(staticType)
                    ? Engine.Roots.SelectMany(r => r.GetComponentsInChildren(staticType, true)).OrderBy(c => !c.gameObject.activeInHierarchy).Cast<object>()
                    : Enumerable.Empty<object>();
            }
            // The first target that has the member handles the call, and null entries are passed
            // over.
            foreach (object target in targets.Where(t => t != null))
            {
                // The runtime type, so members declared on a subclass are found.
                string outcome = Invoke(target.GetType(), target, memberName, args);
                if (outcome != null)
                {
                    return outcome;
                }
            }
            // Statics of a named type are tried only after none of its live objects took the call.
            if (staticType != null)
            {
                string outcome = Invoke(staticType, null, memberName, args);
                if (outcome != null)
                {
                    return outcome;
                }
            }
            return "no member " + memberName + " on " + targetName;
        }

        /// <summary>
        /// Null means no such member here, so the caller tries the next target; an empty string
        /// means done without a value. A UnityEvent field is raised first, then an instance field
        /// is set from a single argument, then a method is looked for. Any other field falls
        /// through to the methods, so a static field is never set.
        /// </summary>
        private static string Invoke(Type type, object target, string memberName, string[] args)
        {
            // Without a target only statics match; with one, statics are found as well.
            BindingFlags flags = BindingFlags.Public | BindingFlags.FlattenHierarchy | (target == null ? BindingFlags.Static : BindingFlags.Static | BindingFlags.Instance);
            FieldInfo field = type.GetField(memberName, flags);
            if (field != null && typeof(UnityEventBase).IsAssignableFrom(field.FieldType))
            {
                object unityEvent = field.GetValue(target);
                // The Invoke overload is picked by argument count: none for UnityEvent, one for
                // UnityEvent<T0>.
                MethodInfo raise = field.FieldType.GetMethods().First(m => m.Name == "Invoke" && m.GetParameters().Length == args.Length);
                raise.Invoke(unityEvent, Convert(raise.GetParameters(), args));
                return string.Empty;
            }
            if (field != null && !field.IsStatic && args.Length == 1)
            {
                field.SetValue(target, Convert(field.FieldType, args[0]));
                return string.Empty;
            }
            // Takes the shortest parameter list that can hold the arguments while leaving out only
            // optional ones. With one argument, M(a) wins over M(a, b = 0), and M(a, b) without a
            // default does not qualify.
            MethodInfo method = type.GetMethods(flags).Where(m => m.Name == memberName && m.GetParameters().Length >= args.Length &&
                m.GetParameters().Count(p => !p.IsOptional) <= args.Length).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            if (method == null)
            {
                return null;
            }
            // A static method found through an instance is called without it.
            object value = method.Invoke(method.IsStatic ? null : target, Convert(method.GetParameters(), args));
            // An enumerator returned by a MonoBehaviour's method runs as a coroutine on that
            // behaviour instead of being printed.
            if (value is System.Collections.IEnumerator routine && target is MonoBehaviour behaviour)
            {
                behaviour.StartCoroutine(routine);
                return string.Empty;
            }
            return value == null ? string.Empty : Describe(value);
        }

        private static object[] Convert(ParameterInfo[] parameters, string[] args)
        {
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                // Parameters past the given arguments take their defaults, and the method choice
                // keeps these to optional ones: M(int a, int b = 5) with "3" gets 3 and 5.
                values[i] = i < args.Length ? Convert(parameters[i].ParameterType, args[i]) : parameters[i].DefaultValue;
            }
            return values;
        }

        private static object Convert(Type type, string arg)
        {
            // Enums parse by member name. Unity objects resolve by path to the GameObject or its
            // component of the type asked for, or to null if the path finds nothing. Everything
            // else goes through ChangeType in invariant culture.
            if (type.IsEnum)
            {
                return Enum.Parse(type, arg);
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                GameObject found = Engine.Find(arg);
                return type == typeof(GameObject) ? found : (object)found?.GetComponent(type);
            }
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A tap with the finger or a mouse button (0 left, 1 right) at a screen point, held that many seconds before the release.</summary>
        private static void Tap(Vector2 position, int button = 0, float seconds = 0)
        {
            // Pressed down for one frame here; the release is only set below, and the step Execute
            // takes after the command delivers it.
            Engine.SetMouse(position, true, button);
            Engine.SetTouches(new Touch { position = position, phase = TouchPhase.Began });
            Engine.Step();
            // These are the hold frames beyond the first. The 1e-3 keeps a quotient like 3.0000002
            // from adding a fourth frame, and a hold of 0 seconds gives none.
            for (int i = (int)Math.Ceiling(seconds / Engine.FrameStep - 1e-3); i > 0; i--)
            {
                Engine.SetTouches(new Touch { position = position, phase = TouchPhase.Stationary });
                Engine.Step();
            }
            Engine.SetMouse(position, false, button);
            Engine.SetTouches(new Touch { position = position, phase = TouchPhase.Ended });
        }

        private static void Drag(Vector2 from, Vector2 delta)
        {
            const int steps = 10;
            Engine.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
            // Ten frames, each moving a tenth of the way: "drag 0 0 100 0" reports 10, 20 … 100
            // with a delta of 10 each. The last state, Ended at the end point, is stepped by
            // Execute.
            for (int i = 1; i <= steps; i++)
            {
                Engine.Step();
                Engine.SetTouches(new Touch { position = from + delta * (i / (float)steps), deltaPosition = delta * (1f / steps), phase = i == steps ? TouchPhase.Ended : TouchPhase.Moved });
            }
        }

        private static void Pinch(float factor)
        {
            const int steps = 10;
            Vector2 centre = new Vector2(540, 960);
            for (int i = 0; i <= steps; i++)
            {
                // Each finger sits this far from the centre, and the distance grows linearly from
                // 100 to 100 × factor. Factor 2 gives 100, 110 … 200, so the fingers move from 200
                // to 400 apart; a factor below 1 pinches in.
                float half = 100 * (1 + (factor - 1) * i / steps);
                TouchPhase phase = i == 0 ? TouchPhase.Began : i == steps ? TouchPhase.Ended : TouchPhase.Moved;
                Engine.SetTouches(new Touch { fingerId = 0, position = centre - Vector2.right * half, phase = phase },
                    new Touch { fingerId = 1, position = centre + Vector2.right * half, phase = phase });
                // Eleven states with ten steps between them; Execute steps the Ended one.
                if (i < steps)
                {
                    Engine.Step();
                }
            }
        }

        /// <summary>The screen: the active objects under a path with what the code set on them.</summary>
        private static string Show(GameObject root)
        {
            StringBuilder text = new StringBuilder();
            IEnumerable<GameObject> roots = root != null ? new[] { root } : Engine.Roots;
            foreach (GameObject each in roots)
            {
                Show(each.transform, 0, text);
            }
            return text.ToString();
        }

        private static void Show(Transform node, int depth, StringBuilder text)
        {
            // An inactive object hides its whole subtree, so checking activeSelf on the way down
            // from a root is enough.
            if (!node.gameObject.activeSelf)
            {
                return;
            }
            text.Append(new string(' ', depth * 2)).Append(node.name);
            // Positions within a thousandth of the parent's origin are left out.
            if (node.localPosition.magnitude > 0.001f)
            {
                text.Append(" at ").Append(node.localPosition);
            }
            foreach (Component component in node.GetComponents<Component>())
            {
                string value = Describe(component);
                // Components with nothing to describe are left out.
                if (value.Length > 0)
                {
                    text.Append(" [").Append(value).Append(']');
                }
            }
            text.AppendLine();
            foreach (Transform child in node)
            {
                Show(child, depth + 1, text);
            }
        }

        private static string Describe(object value)
        {
            // Specific types must come before Component, because any other component describes as
            // empty and Show omits it.
            switch (value)
            {
                case Text label:
                    return "text \"" + label.text + "\"";
                case InputField field:
                    return "input \"" + field.text + "\"";
                case Toggle toggle:
                    return "toggle " + (toggle.isOn ? "on" : "off");
                case Image image:
                    // The fill appears only below full, with two decimals: 0.5 shows as "fill
                    // 0.50".
                    return "image " + (image.sprite != null ? image.sprite.name : "-") + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : string.Empty);
                case Button button:
                    return button.interactable ? "button" : "button off";
                case SpriteRenderer sprite:
                    return "sprite " + (sprite.sprite != null ? sprite.sprite.name : "-");
                case TMPro.TextMeshPro mesh:
                    return "text \"" + mesh.text + "\"";
                case TextMesh mesh:
                    return "text \"" + mesh.text + "\"";
                case Facebook.Unity.Example.MenuBase menu:
                    return "status \"" + menu.Status + "\" " + menu.LastResponse;
                case DigitalRuby.LightningBolt.LightningBoltScript bolt:
                    return "bolt " + bolt.StartPosition + " to " + bolt.EndPosition;
                case Component _:
                    return string.Empty;
                // Strings are excluded, since they would otherwise list their characters. Unity
                // objects in a collection show by name, and other items go through this method
                // again.
                case System.Collections.IEnumerable items when !(value is string):
                    return string.Join(", ", items.Cast<object>().Select(item => item is UnityEngine.Object named ? named.name : Describe(item)));
                default:
                    return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private static string PlayerPrefsText()
        {
            string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            // An absent file reads as {}.
            return File.Exists(file) ? File.ReadAllText(file) : "{}";
        }
    }
}
