using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Ricimi;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ProgLinkHost
{
    /// <summary>
    /// Does the engine's part for a player: loads the first scene and turns typed commands into
    /// input, one a line:
    ///   click NAME          press the button or toggle on the active object so named
    ///   type NAME TEXT      set the text of an input field, or pick a dropdown option by its text
    ///   drag NAME TARGET    begin-drag NAME, drag it over TARGET and drop it there
    ///   wait SECONDS        run the frames of that much game time
    ///   show                print the scene name, every active text, the active buttons and what can be dragged
    ///   quit                end the run
    /// Each command is followed by one frame.
    /// </summary>
    public static class Host
    {
        private static bool _registered;

        public static void Start(string scene)
        {
            if (!_registered)
            {
                Scenes.Register();
                _registered = true;
            }
            EngineLoop.LoadScene(scene);
            EngineLoop.RunFrames(1);
        }

        public static void Quit() => EngineLoop.Quit();

        /// <summary>Runs one command line; false once the run should end.</summary>
        public static bool Do(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string Arg(int i) => i < words.Length ? words[i] : throw new HostException("usage: click NAME | type NAME TEXT | drag NAME TARGET | wait SECONDS | show | quit");
            try
            {
                switch (words[0])
                {
                    case "quit":
                        return false;
                    case "show":
                        Console.Write(Show());
                        break;
                    case "wait":
                        EngineLoop.RunSeconds(Number(Arg(1)));
                        return true;
                    case "click":
                        Click(Arg(1));
                        break;
                    case "type":
                        Type(Arg(1), words.Length > 2 ? words[2] : "");
                        break;
                    case "drag":
                        Drag(Arg(1), Arg(2));
                        break;
                    default:
                        Console.WriteLine("unknown command: " + words[0]);
                        return true;
                }
            }
            catch (HostException e)
            {
                Console.WriteLine(e.Message);
                return true;
            }
            catch (Exception e)
            {
                // A script's input handler threw: the engine logs it and goes on, and so does the host.
                EngineLoop.Errors.Add(e);
                Console.Error.WriteLine("error: " + e);
            }
            EngineLoop.RunFrames(1);
            return true;
        }

        private static float Number(string text) =>
            float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : throw new HostException("not a number: " + text);

        private sealed class HostException : Exception
        {
            public HostException(string message) : base(message)
            {
            }
        }

        /// <summary>Every active object in drawing order (parents before children, siblings in order).</summary>
        public static IEnumerable<GameObject> ActiveObjects()
        {
            IEnumerable<GameObject> Walk(Transform t)
            {
                if (!t.gameObject.activeSelf) yield break;
                yield return t.gameObject;
                foreach (Transform child in t)
                    foreach (GameObject g in Walk(child)) yield return g;
            }
            return EngineLoop.Roots.SelectMany(r => Walk(r.transform)).ToList();
        }

        /// <summary>
        /// The active object so named; the last made wins, as it is drawn on top. "NAME#2" takes the
        /// second so named in drawing order; "OUTER/NAME" looks for NAME inside OUTER.
        /// </summary>
        public static GameObject Find(string name)
        {
            bool Inside(GameObject g, GameObject outer)
            {
                for (Transform t = g.transform.parent; t != null; t = t.parent)
                    if (t.gameObject == outer) return true;
                return outer == null;
            }
            GameObject found = null;
            foreach (string part in name.Split('/'))
            {
                string[] p = part.Split('#');
                List<GameObject> named = ActiveObjects().Where(g => g.name == p[0] && Inside(g, found)).ToList();
                found = (p.Length > 1 && int.TryParse(p[1], out int n) ? named.ElementAtOrDefault(n - 1) : named.LastOrDefault())
                    ?? throw new HostException("no active object named " + name);
            }
            return found;
        }

        private static bool Interactable(GameObject g)
        {
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) return false;
            }
            return true;
        }

        /// <summary>A press reaches it: its groups, its button or toggle, its own graphic and its collider (a 3D object) take input.</summary>
        private static bool Pressable(GameObject g)
        {
            return Interactable(g) && (g.GetComponent<Selectable>()?.interactable ?? true) && (g.GetComponent<AnimatedButton>()?.interactable ?? true)
                && (g.GetComponent<Graphic>()?.raycastTarget ?? true) && (g.GetComponent<Collider>()?.enabled ?? true);
        }

        public static void Click(string name)
        {
            GameObject g = Find(name);
            var pointer = new PointerEventData(EventSystem.current) { position = g.transform.position };
            Input.mousePosition = g.transform.position;
            GameObject cover = Cover(g, pointer);
            if (cover != null)
            {
                // A canvas sorted above it (a pause screen, a lock shadow) takes the press, as the
                // engine's raycast does; scripts that poll the mouse see it in the next frame.
                Input.mouseButtonDown = true;
                ExecuteEvents.Execute(cover, pointer, ExecuteEvents.pointerDownHandler);
                Console.WriteLine(name + " is under " + cover.name);
                return;
            }
            ExecuteEvents.Execute(g, pointer, ExecuteEvents.pointerDownHandler);
            Button button = g.GetComponent<Button>();
            AnimatedButton animated = g.GetComponent<AnimatedButton>();
            Toggle toggle = g.GetComponent<Toggle>();
            if (button == null && animated == null && toggle == null) throw new HostException(name + " is not a button or toggle");
            if (!Pressable(g)) throw new HostException(name + " is not interactable");
            if (toggle != null) toggle.isOn = !toggle.isOn;
            button?.onClick.Invoke();
            animated?.onClick.Invoke();
        }

        /// <summary>The topmost hit at the press, if it lies on a canvas sorted above g and outside g.</summary>
        private static GameObject Cover(GameObject g, PointerEventData pointer)
        {
            int Sorting(Transform t)
            {
                for (; t != null; t = t.parent)
                {
                    Canvas canvas = t.GetComponent<Canvas>();
                    if (canvas != null && canvas.enabled && canvas.overrideSorting) return canvas.sortingOrder;
                }
                return 0;
            }
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointer, hits);
            GameObject top = hits.Count > 0 ? hits[0].gameObject : null;
            if (top == null || Sorting(top.transform) <= Sorting(g.transform)) return null;
            for (Transform t = top.transform; t != null; t = t.parent)
                if (t.gameObject == g) return null;
            return top;
        }

        public static void Type(string name, string text)
        {
            GameObject g = Find(name);
            InputField input = g.GetComponent<InputField>();
            TMP_Dropdown dropdown = g.GetComponent<TMP_Dropdown>();
            Slider slider = g.GetComponent<Slider>();
            if (!Interactable(g) || (input != null && !input.interactable) || (dropdown != null && !dropdown.interactable)) throw new HostException(name + " is not interactable");
            if (input != null) input.text = text;
            else if (slider != null) slider.value = Number(text);
            else if (dropdown != null)
            {
                int index = dropdown.options.FindIndex(o => o == text || TMProRubyUtil.GetExpandText(o) == text);
                if (index < 0) index = int.TryParse(text, out int i) ? i : throw new HostException("no option " + text);
                dropdown.value = index;
            }
            else throw new HostException(name + " takes no text");
        }

        private static T Handler<T>(GameObject g) where T : class
        {
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                T handler = t.GetComponent<T>();
                if (handler != null && (!(handler is Behaviour b) || b.isActiveAndEnabled)) return handler;
            }
            return null;
        }

        public static void Drag(string name, string target)
        {
            GameObject g = Find(name);
            Vector2 to = Find(target).transform.position;
            var pointer = new PointerEventData(EventSystem.current) { position = g.transform.position };
            Input.mousePosition = pointer.position;
            Input.mouseButton = true;
            ExecuteEvents.Execute(g, pointer, ExecuteEvents.pointerDownHandler);
            Handler<IBeginDragHandler>(g)?.OnBeginDrag(pointer);
            EngineLoop.RunFrames(1);
            pointer.position = to;
            Input.mousePosition = to;
            Handler<IDragHandler>(g)?.OnDrag(pointer);
            EngineLoop.RunFrames(1);
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointer, hits);
            if (hits.Count > 0) Handler<IDropHandler>(hits[0].gameObject)?.OnDrop(pointer);
            if (g) Handler<IEndDragHandler>(g)?.OnEndDrag(pointer);
            Input.mouseButton = false;
        }

        /// <summary>The scene name, then each active text as "name: text" (ruby expanded), then the active buttons and what can be dragged.</summary>
        public static string Show()
        {
            var text = new StringBuilder("scene: " + EngineLoop.SceneName + "\n");
            var buttons = new List<string>();
            var draggable = new List<string>();
            foreach (GameObject g in ActiveObjects())
            {
                if (g.GetComponent<IBeginDragHandler>() is Behaviour drag && !(drag is ScrollRect) && drag.enabled) draggable.Add(g.name);
                TMP_Dropdown dropdown = g.GetComponent<TMP_Dropdown>();
                string shown = g.GetComponent<InputField>()?.text ?? g.GetComponent<Text>()?.text ?? g.GetComponent<TMP_Text>()?.text
                    ?? g.GetComponent<TextMesh>()?.text ?? g.GetComponent<TextMeshProRuby>()?.Text ?? dropdown?.options.ElementAtOrDefault(dropdown.value);
                if (!string.IsNullOrEmpty(shown))
                    text.Append(g.name).Append(": ").Append(TMProRubyUtil.GetExpandText(shown).Replace("\n", "\n  ")).Append('\n');
                if (g.GetComponent<Button>() != null || g.GetComponent<AnimatedButton>() != null || g.GetComponent<Toggle>() != null)
                    buttons.Add(g.name + (Pressable(g) ? "" : " (locked)"));
            }
            if (buttons.Count > 0) text.Append("buttons: ").Append(string.Join(", ", buttons)).Append('\n');
            if (draggable.Count > 0) text.Append("draggable: ").Append(string.Join(", ", draggable)).Append('\n');
            return text.ToString();
        }
    }
}
