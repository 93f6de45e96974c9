// The player's typed commands that act on what the game shows: windows, click, drag, type, select, key, deeplink, kongregate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class UICommands
    {
        // The open windows of the window managers (components with OpenWindows), top first: by layer order, then last opened.
        [Command("windows")]
        public static void Windows(Host host, string args)
        {
            var managers = PlayerLoop.RootObjects.Where(r => r.activeInHierarchy)
                .SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(false)).Where(c => Member(c, "OpenWindows") != null).ToList();
            var windows = managers.SelectMany(m => ((IEnumerable<object>)Member(m, "OpenWindows")).Cast<Component>().Select((w, i) => new { w, i }))
                .OrderByDescending(x => Member(Member(x.w, "Layer") ?? new object(), "Order") as int? ?? int.MaxValue).ThenByDescending(x => x.i).Select(x => x.w).ToList();
            foreach (Component w in windows) host.Out.WriteLine(w.name + "  [" + w.GetType().Name + "]");
            object focused = managers.Select(c => Member(c, "FocussedWindow")).FirstOrDefault(v => v != null);
            host.Out.WriteLine("focused: " + (focused is Component f ? f.name : "none"));
        }

        // A public property or field of that name, also when an interface declares the property.
        private static object Member(object o, string name)
        {
            var p = o.GetType().GetProperty(name) ?? o.GetType().GetInterfaces().Select(i => i.GetProperty(name)).FirstOrDefault(x => x != null);
            if (p != null) return p.GetValue(o);
            return o.GetType().GetField(name)?.GetValue(o);
        }

        // A pointer click: down and up on the pressed object, then click on the first object up the hierarchy that takes it.
        [Command("click")]
        public static void Click(Host host, string args)
        {
            GameObject go = Find(host, args);
            if (go == null) return;
            var data = Pointer(ScreenPoint(go));
            GameObject pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed ?? clickHandler;
            ExecuteEvents.Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp((PointerEventData)d));
            ExecuteEvents.Execute<IPointerClickHandler>(clickHandler, data, (h, d) => h.OnPointerClick((PointerEventData)d));
            host.Out.WriteLine(clickHandler != null ? "clicked " + clickHandler.name : pressed != null ? "pressed " + pressed.name : "nothing on " + go.name + " takes a click");
            host.RunFrames(1);
        }

        // A drag: press on the first object, begin-drag, move over some frames to the second, then release there (up, drop, end-drag).
        [Command("drag")]
        public static void Drag(Host host, string args)
        {
            string[] paths = args.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (paths.Length < 2)
            {
                host.Out.WriteLine("Usage: drag <path> <path>");
                return;
            }
            GameObject source = Find(host, paths[0]), target = Host.Find(paths[1]) ?? source;
            if (source == null) return;
            Vector2 from = ScreenPoint(source), to = ScreenPoint(target);
            var data = Pointer(from);
            Input.mousePosition = from;
            Input.SimulateMouseButton(0, true);
            data.pointerPress = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(source, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            host.RunFrames(1);
            const int steps = 10;
            data.delta = (to - from) / steps;
            data.position = from + data.delta;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(source);
            data.dragging = true;
            ExecuteEvents.Execute<IBeginDragHandler>(data.pointerDrag, data, (h, d) => h.OnBeginDrag((PointerEventData)d));
            // A drop area may show only once the drag has begun.
            if (target == source)
            {
                target = Find(host, paths[1]) ?? source;
                to = ScreenPoint(target);
                data.delta = (to - from) / steps;
            }
            for (int i = 1; i <= steps; i++)
            {
                data.position = from + data.delta * i;
                Input.mousePosition = data.position;
                if (i == steps) Hover(data, source, target);
                ExecuteEvents.Execute<IDragHandler>(data.pointerDrag, data, (h, d) => h.OnDrag((PointerEventData)d));
                host.RunFrames(1);
            }
            Input.SimulateMouseButton(0, false);
            ExecuteEvents.Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp((PointerEventData)d));
            GameObject dropped = ExecuteEvents.ExecuteHierarchy<IDropHandler>(target, data, (h, d) => h.OnDrop((PointerEventData)d));
            ExecuteEvents.Execute<IEndDragHandler>(data.pointerDrag, data, (h, d) => h.OnEndDrag((PointerEventData)d));
            data.dragging = false;
            host.Out.WriteLine("dragged " + (data.pointerDrag != null ? data.pointerDrag.name : source.name + " (no drag handler)") + " onto " + (dropped != null ? dropped.name : target.name + " (no drop handler)"));
            host.RunFrames(1);
        }

        // The pointer leaves the objects above the source that are not above the target and enters the target's.
        private static void Hover(PointerEventData data, GameObject source, GameObject target)
        {
            var left = Chain(source);
            var entered = Chain(target);
            // Over a world object, the UI's drop areas that cover the point come first, as the UI is hit before the world.
            if (!(target.transform is RectTransform))
                entered.InsertRange(0, PlayerLoop.RootObjects.SelectMany(r => r.GetComponentsInChildren<RectTransform>(false))
                    .Where(r => r.GetComponent<IDropHandler>() != null && Covers(r, data.position)).SelectMany(r => Chain(r.gameObject)).Distinct().ToList());
            foreach (GameObject g in left.Except(entered)) ExecuteEvents.Execute<IPointerExitHandler>(g, data, (h, d) => h.OnPointerExit((PointerEventData)d));
            data.pointerEnter = target;
            foreach (GameObject g in entered.Except(left)) ExecuteEvents.Execute<IPointerEnterHandler>(g, data, (h, d) => h.OnPointerEnter((PointerEventData)d));
        }

        private static bool Covers(RectTransform rect, Vector2 point)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            return point.x >= corners[0].x && point.x <= corners[2].x && point.y >= corners[0].y && point.y <= corners[2].y;
        }

        private static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (Transform t = go.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }

        // Sets an input field's text and ends the edit.
        [Command("type")]
        public static void Type(Host host, string args)
        {
            int space = args.IndexOf(' ');
            GameObject go = Find(host, space < 0 ? args : args.Substring(0, space));
            if (go == null) return;
            string text = space < 0 ? "" : args.Substring(space + 1);
            var field = go.GetComponentInChildren<TMP_InputField>();
            if (field == null)
            {
                host.Out.WriteLine("No input field under " + go.name);
                return;
            }
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            host.Out.WriteLine("typed into " + field.name);
            host.RunFrames(1);
        }

        // Sets a dropdown's value.
        [Command("select")]
        public static void Select(Host host, string args)
        {
            int space = args.LastIndexOf(' ');
            int index;
            if (space < 0 || !int.TryParse(args.Substring(space + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
            {
                host.Out.WriteLine("Usage: select <path> <index>");
                return;
            }
            GameObject go = Find(host, args.Substring(0, space));
            if (go == null) return;
            var tmp = go.GetComponentInChildren<TMP_Dropdown>();
            var ui = go.GetComponentInChildren<Dropdown>();
            if (tmp != null) tmp.value = index;
            else if (ui != null) ui.value = index;
            else
            {
                host.Out.WriteLine("No dropdown under " + go.name);
                return;
            }
            host.Out.WriteLine("selected " + index + " in " + (tmp != null ? tmp.name : ui.name));
            host.RunFrames(1);
        }

        // That key is down for one frame.
        [Command("key")]
        public static void Key(Host host, string args)
        {
            KeyCode key;
            if (!Enum.TryParse(args, true, out key))
            {
                host.Out.WriteLine("Unknown key: " + args);
                return;
            }
            Input.SimulateKeyDown(key);
            host.RunFrames(1);
        }

        // Delivers a deeplink as the platform does: a message "onDeeplink" with the URL to the deeplink receiver's object.
        [Command("deeplink")]
        public static void Deeplink(Host host, string args)
        {
            var receivers = PlayerLoop.RootObjects.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true))
                .Where(c => c.GetType().Name == "UnityDeeplinks").ToList();
            foreach (MonoBehaviour r in receivers) r.SendMessage("onDeeplink", args, SendMessageOptions.DontRequireReceiver);
            host.Out.WriteLine(receivers.Count > 0 ? "deeplink delivered: " + args : "No deeplink receiver");
            host.RunFrames(1);
        }

        // In the open Kongregate panel: sign in as a user, sign out (a change the SDK tells of), or close the panel.
        [Command("kongregate")]
        public static void Kongregate(Host host, string args)
        {
            string[] words = args.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (!KongregateAPI.PanelOpen) host.Out.WriteLine("No Kongregate panel open");
            else if (words.Length == 2 && words[0] == "signin") KongregateAPI.SignIn(words[1]);
            else if (args == "signout") KongregateAPI.SignIn(null);
            else if (args == "close") KongregateAPI.ClosePanel();
            else host.Out.WriteLine("Usage: kongregate signin <name> | signout | close");
            host.RunFrames(1);
        }

        private static GameObject Find(Host host, string path)
        {
            GameObject go = Host.Find(path);
            if (go == null) host.Out.WriteLine("Not found: " + path);
            return go;
        }

        private static PointerEventData Pointer(Vector2 position)
        {
            return new PointerEventData(EventSystem.current) { position = position, button = PointerEventData.InputButton.Left };
        }

        // Where an object is on the screen: a UI object's position is in pixels; a world object is seen by the main (or first active) camera.
        private static Vector2 ScreenPoint(GameObject go)
        {
            if (go.transform is RectTransform) return go.transform.position;
            Camera camera = PlayerLoop.RootObjects.SelectMany(r => r.GetComponentsInChildren<Camera>(false))
                .Where(c => c.enabled).OrderByDescending(c => c.CompareTag("MainCamera")).FirstOrDefault();
            return camera != null ? (Vector2)camera.WorldToScreenPoint(go.transform.position) : (Vector2)go.transform.position;
        }
    }
}
