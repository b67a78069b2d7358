// Host helper (not Unity's): sends pointer events to UI objects as Unity's EventSystem would, for the Player.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static partial class UIHost
    {
        // Wires the event to a method of a scene object as the inspector does (a persistent call, kept in clones):
        // e.g. AddPersistentListener(toggle.onValueChanged, (Events.UnityAction)slot.BtnClick).
        public static void AddPersistentListener(Events.UnityEventBase ev, Delegate call)
        {
            if (!(call.Target is Object target)) throw new ArgumentException("a persistent call targets a UnityEngine.Object");
            ev.AddPersistentCall(target, call.Method.Name);
        }

        public static void AddPersistentCall(Events.UnityEventBase ev, Object target, string method) => ev.AddPersistentCall(target, method);

        // What EventSystem.IsPointerOverGameObject answers; the Player sets it.
        public static bool PointerOverGameObject { get; set; }

        // A tap on the object: enter, down, up, click, exit, each to the nearest object up the
        // hierarchy that handles it, as Unity's input module does. Returns whether a down, up or click handler took it.
        public static bool Click(GameObject go) { return Click(go, null); }

        // The same at a screen point of the object (e.g. a spot of a full-screen touch panel); the mouse is there too.
        public static bool Click(GameObject go, Vector2? at)
        {
            if (go == null || !go.activeInHierarchy) return false;
            if (at.HasValue) EngineHost.SetMousePosition(at.Value);
            var data = NewData(go, at ?? ScreenPoint(go));
            MoveOver(data, go);
            bool took = false;

            var pressed = ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
            took |= pressed != null;
            if (pressed == null) pressed = GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed;
            data.rawPointerPress = go;
            data.eligibleForClick = true;
            data.clickCount = 1;
            data.clickTime = Time.unscaledTime;

            if (pressed != null) took |= Execute<IPointerUpHandler>(pressed, data, (h, d) => h.OnPointerUp(d));
            if (pressed != null && data.eligibleForClick && pressed == GetEventHandler<IPointerClickHandler>(go))
                took |= Execute<IPointerClickHandler>(pressed, data, (h, d) => h.OnPointerClick(d));

            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            MoveOver(data, null);
            return took;
        }

        public static bool Drag(GameObject go, Vector2 from, Vector2 to) { return Drag(go, from, to, null, 0); }

        // A press on go at from, moved in steps to to, released over dropOn (when given): down,
        // begin-drag, drag, up, drop, end-drag, as Unity sends them. Returns whether any handler took it.
        // With frames > 0 it is a finger's swipe in the player loop: its touch (and the mouse) is down at from
        // (Began) for a frame, moves to to in that many frames (Moved), and lifts (Ended) in one more; the
        // pointer events of each step follow its frame, as the EventSystem sends them from the touches.
        public static bool Drag(GameObject go, Vector2 from, Vector2 to, GameObject dropOn, int frames)
        {
            if (go == null || !go.activeInHierarchy) return false;
            if (frames > 0) { EngineHost.PressKey(KeyCode.Mouse0); FingerFrame(from, Vector2.zero, TouchPhase.Began); }
            var data = NewData(go, from);
            MoveOver(data, go);
            bool took = false;

            var pressed = ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
            took |= pressed != null;
            if (pressed == null) pressed = GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed;
            data.rawPointerPress = go;
            data.eligibleForClick = true;
            data.pointerDrag = GetEventHandler<IDragHandler>(go);

            if (data.pointerDrag != null)
            {
                took |= Execute<IBeginDragHandler>(data.pointerDrag, data, (h, d) => h.OnBeginDrag(d));
                data.dragging = true;
                data.eligibleForClick = false;
            }
            int steps = frames > 0 ? frames : data.pointerDrag != null ? 4 : 1;
            var last = from;
            for (int i = 1; i <= steps; i++)
            {
                var p = from + (to - from) * ((float)i / steps);
                if (frames > 0) FingerFrame(p, p - last, TouchPhase.Moved);
                data.delta = p - last;
                data.position = p;
                last = p;
                if (data.pointerDrag != null) took |= Execute<IDragHandler>(data.pointerDrag, data, (h, d) => h.OnDrag(d));
            }
            if (frames > 0) { EngineHost.ReleaseKey(KeyCode.Mouse0); FingerFrame(to, Vector2.zero, TouchPhase.Ended); }

            var over = dropOn != null ? dropOn : go;
            MoveOver(data, over);
            data.pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = to };
            if (pressed != null) took |= Execute<IPointerUpHandler>(pressed, data, (h, d) => h.OnPointerUp(d));
            if (pressed != null && data.eligibleForClick && pressed == GetEventHandler<IPointerClickHandler>(over))
                took |= Execute<IPointerClickHandler>(pressed, data, (h, d) => h.OnPointerClick(d));
            if (data.pointerDrag != null && data.dragging && dropOn != null)
                took |= ExecuteHierarchy<IDropHandler>(dropOn, data, (h, d) => h.OnDrop(d)) != null;
            if (data.pointerDrag != null && data.dragging)
                took |= Execute<IEndDragHandler>(data.pointerDrag, data, (h, d) => h.OnEndDrag(d));

            data.dragging = false;
            data.pointerDrag = null;
            data.pointerPress = null;
            data.rawPointerPress = null;
            MoveOver(data, null);
            return took;
        }

        // One frame with the finger's touch at a screen point; the mouse is there too.
        private static void FingerFrame(Vector2 at, Vector2 delta, TouchPhase phase)
        {
            EngineHost.SetMousePosition(at);
            EngineHost.SetTouches(new Touch { fingerId = 0, position = at, rawPosition = at, deltaPosition = delta, phase = phase, tapCount = 1, deltaTime = EngineHost.FrameStep });
            EngineHost.Frame();
        }

        // Typing into an InputField on go: sets the text, then ends the edit as Enter would.
        public static bool Type(GameObject go, string text)
        {
            var field = go != null ? go.GetComponent<InputField>() : null;
            if (field == null || !field.IsActive() || !field.IsInteractable()) return false;
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            return true;
        }

        // Picking an entry of the Dropdown on go, as its open list would.
        public static bool Choose(GameObject go, int index)
        {
            var dd = go != null ? go.GetComponent<Dropdown>() : null;
            if (dd == null || !dd.IsActive() || !dd.IsInteractable() || index < 0 || index >= dd.options.Count) return false;
            dd.value = index;
            return true;
        }

        // Each active Text with its object path and text, one a line.
        public static string Describe()
        {
            var sb = new StringBuilder();
            foreach (var t in Object.FindObjectsOfType<Text>())
                if (t.IsActive()) sb.Append(PathOf(t.transform)).Append(": ").Append(t.text.Replace("\n", "\\n")).Append('\n');
            return sb.ToString();
        }

        public static string PathOf(Transform t)
        {
            var names = new List<string>();
            for (; t != null; t = t.parent) names.Add(t.name);
            names.Reverse();
            return string.Join("/", names);
        }

        private static Vector2 ScreenPoint(GameObject go)
        {
            var p = go.transform.position;
            return new Vector2(p.x, p.y);
        }

        private static PointerEventData NewData(GameObject go, Vector2 at)
        {
            var data = new PointerEventData(EventSystem.current)
            {
                pointerId = 0, button = PointerEventData.InputButton.Left,
                position = at, pressPosition = at, delta = Vector2.zero,
            };
            data.pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = at };
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            return data;
        }

        // Moves the pointer from the object it is over to go (null: off every object), sending exit
        // up the old chain and enter up the new one, each up to their common ancestor, as Unity does.
        private static bool MoveOver(PointerEventData data, GameObject go)
        {
            var old = data.pointerEnter;
            if (old == go) return false;
            Transform common = null;
            if (old != null && go != null)
                for (var a = old.transform; a != null && common == null; a = a.parent)
                    for (var b = go.transform; b != null; b = b.parent)
                        if (a == b) { common = a; break; }
            bool took = false;
            if (old != null)
                for (var t = old.transform; t != null && t != common; t = t.parent)
                    took |= Execute<IPointerExitHandler>(t.gameObject, data, (h, d) => h.OnPointerExit(d));
            data.pointerEnter = go;
            if (go != null)
                for (var t = go.transform; t != null && t != common; t = t.parent)
                    took |= Execute<IPointerEnterHandler>(t.gameObject, data, (h, d) => h.OnPointerEnter(d));
            return took;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
            {
                if (!(c is T h)) continue;
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                list.Add(h);
            }
            return list;
        }

        // Sends the event to every enabled handler on go; an exception in one is logged and the rest still run.
        private static bool Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> send) where T : class
        {
            var handlers = Handlers<T>(go);
            foreach (var h in handlers)
            {
                try { send(h, data); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        private static GameObject GetEventHandler<T>(GameObject go) where T : class
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> send) where T : class
        {
            var target = GetEventHandler<T>(go);
            if (target != null) Execute(target, data, send);
            return target;
        }
    }
}
