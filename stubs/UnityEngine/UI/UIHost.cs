// Host side of the UI stand-in (what the engine's UI system and display do), for the example and
// tests:
//   bool UIHost.Click(GameObject go, out string why)      a press on go: pointer down, up and click
//       handlers on go or the first object above it that has them (Button.onClick, Toggle flip,
//       the game's IPointer*Handler scripts). False, with the reason, when no press could land on
//       go (inactive, not under an active Canvas, a CanvasGroup above lets presses through, no
//       enabled raycast-target Graphic on it, its children or behind it), nothing handles it, or the
//       Selectable is not interactable (also through a CanvasGroup). Occlusion is not checked.
//   bool UIHost.Choose(GameObject go, int index, out string why)  picks a Dropdown option
//   bool UIHost.Type(GameObject go, string text, out string why)  types into an InputField and
//       ends the edit (onValueChanged, onEndEdit)
//   GameObject UIHost.Find(string nameOrPath)  an active UI object by name or "Parent/Child" path
//       suffix, topmost first, a pressable one preferred
//   IEnumerable<string> UIHost.Describe(bool all = false)  the screen: one line per UI object
//       under an active Canvas, indented by depth; texts, buttons and their state, toggles,
//       dropdowns, inputs, image sprites and partial fills (all: every object, images without
//       sprites too). Subtrees whose CanvasGroup alpha is 0 are invisible and left out.
//   GameObject UIHost.TopAt(Vector2 screenPos)  the topmost UI raycast target there, or null
//   IEnumerable<Graphic> UIHost.HitsAt(Vector2 screenPos)  every raycast target there, topmost first
//   Rect UIHost.ScreenRect(GameObject go)  its rect in screen pixels
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Plays the engine's UI input and display against the scene as it stands, recomputing
    /// everything on every call and keeping no state of its own. Click, Choose and Type first pass
    /// CanPress, which checks that the object is active, sits under enabled Canvases, has no
    /// CanvasGroup letting presses through, and has a raycast-target Graphic on it, under it or
    /// behind it. Handlers are then found by HandlerOf, which walks from the hit object up its
    /// parents, and are run by ExecuteHierarchy, which reports a handler's exception to EngineHost
    /// and goes on. Find and HitsAt use DrawOrder, a depth-first walk of the root Canvases ordered
    /// by sortingOrder, so a later node counts as on top. Describe walks the same trees and writes
    /// a node's line ahead of its children's lines, but only when the node or a descendant shows
    /// something, or when all is set or the node is a root.
    /// </summary>
    public static class UIHost
    {
        public static bool Click(GameObject go, out string why)
        {
            if (!CanPress(go, out why))
                return false;
            // The press lands on go (or a target inside it), else on the target behind it.
            GameObject hit = HasTarget(go.transform) ? go : AncestorTarget(go.transform);
            GameObject clickTarget = HandlerOf<IPointerClickHandler>(hit);
            GameObject downTarget = HandlerOf<IPointerDownHandler>(hit);
            GameObject upTarget = HandlerOf<IPointerUpHandler>(hit);
            if (clickTarget == null && downTarget == null && upTarget == null)
            {
                why = go.name + ": nothing handles a press" + (hit != go ? " (it lands on " + hit.name + " behind it)" : "");
                return false;
            }
            Rect r = ScreenRect(go);
            // The event carries the rect's centre as its position, but the objects that receive it
            // come from go's own hierarchy, not from a raycast at that point as in Unity's input
            // module, so an object covering go does not take the press.
            PointerEventData data = new PointerEventData(EventSystem.current) { position = r.center, pressPosition = r.center };
            ExecuteHierarchy<IPointerDownHandler>(hit, h => h.OnPointerDown(data));
            ExecuteHierarchy<IPointerUpHandler>(hit, h => h.OnPointerUp(data));
            if (clickTarget == null)
            {
                why = "pressed " + Name(downTarget ?? upTarget);
                return true;
            }
            Selectable sel = clickTarget.GetComponent<Selectable>();
            if (sel != null && !sel.IsActive())
            {
                why = Name(clickTarget) + ": " + sel.GetType().Name + " is disabled";
                return false;
            }
            if (sel != null && !sel.IsInteractable())
            {
                why = Name(clickTarget) + ": " + sel.GetType().Name + " is not interactable";
                return false;
            }
            ExecuteHierarchy<IPointerClickHandler>(clickTarget, h => h.OnPointerClick(data));
            if (sel is Button)
                why = Name(clickTarget) + ": onClick raised";
            else if (sel is Toggle t)
                why = Name(clickTarget) + ": toggle " + (t.isOn ? "on" : "off");
            else if (sel is Dropdown)
                why = Name(clickTarget) + ": dropdown opened; choose an option";
            else
                why = Name(clickTarget) + ": clicked";
            return true;
        }

        public static bool Choose(GameObject go, int index, out string why)
        {
            Dropdown d = go != null ? go.GetComponent<Dropdown>() : null;
            if (d == null)
            {
                why = (go == null ? "no such object" : go.name + ": no Dropdown on it");
                return false;
            }
            if (!CanPress(go, out why))
                return false;
            if (!d.IsActive() || !d.IsInteractable())
            {
                why = go.name + ": Dropdown is not interactable";
                return false;
            }
            if (index < 0 || index >= d.options.Count)
            {
                why = go.name + ": no option " + index + " (" + d.options.Count + " options)";
                return false;
            }
            try
            {
                d.value = index;
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
            }
            why = go.name + ": option " + index + " \"" + d.options[index].text + "\" chosen";
            return true;
        }

        public static bool Type(GameObject go, string text, out string why)
        {
            InputField f = go != null ? go.GetComponent<InputField>() : null;
            if (f == null)
            {
                why = (go == null ? "no such object" : go.name + ": no InputField on it");
                return false;
            }
            if (!CanPress(go, out why))
                return false;
            if (!f.IsActive() || !f.IsInteractable())
            {
                why = go.name + ": InputField is not interactable";
                return false;
            }
            try
            {
                f.text = text;
                // Unity's InputField raises onEndEdit only when editing ends, not when text is
                // set; here it is raised straight after the text is set, as if the edit finished
                // at once.
                f.onEndEdit.Invoke(f.text);
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
            }
            why = go.name + ": \"" + f.text + "\" entered";
            return true;
        }

        public static GameObject Find(string nameOrPath)
        {
            if (string.IsNullOrEmpty(nameOrPath))
                return null;
            List<GameObject> found = new List<GameObject>();
            List<Node> order = DrawOrder();
            for (int i = order.Count - 1; i >= 0; i--)
            {
                GameObject go = order[i].go;
                if (go.name == nameOrPath || Path(go).EndsWith("/" + nameOrPath, StringComparison.Ordinal) || Path(go) == nameOrPath)
                    found.Add(go);
            }
            foreach (GameObject go in found)
            {
                if (CanPress(go, out _))
                    return go;
            }
            return found.Count > 0 ? found[0] : null;
        }

        public static Rect ScreenRect(GameObject go)
        {
            RectTransform rt = go.transform as RectTransform;
            if (rt != null)
                return rt.ScreenRect();
            Vector3 p = go.transform.position;
            return new Rect(p.x, p.y, 0f, 0f);
        }

        public static GameObject TopAt(Vector2 screenPos)
        {
            foreach (Graphic g in HitsAt(screenPos))
                return g.gameObject;
            return null;
        }

        public static IEnumerable<Graphic> HitsAt(Vector2 screenPos)
        {
            List<Node> order = DrawOrder();
            List<Node> hits = new List<Node>();
            foreach (Node n in order)
            {
                foreach (Graphic g in n.go.GetComponents<Graphic>())
                {
                    // Only the unrotated screen rect is tested. Unity's GraphicRaycaster tests the
                    // rotated rect and also asks raycast filters, such as an Image's alpha hit
                    // threshold, so a press on a transparent or rotated-away corner counts here
                    // but not there.
                    if (g.enabled && g.raycastTarget && GroupsBlockRaycasts(n.go, out _) && ScreenRect(n.go).Contains(screenPos))
                    {
                        hits.Add(n);
                        break;
                    }
                }
            }
            return hits.OrderByDescending(n => n.sortingOrder).ThenByDescending(n => n.index)
                .Select(n => n.go.GetComponents<Graphic>().First(g => g.enabled && g.raycastTarget)).ToList();
        }

        public static IEnumerable<string> Describe(bool all = false)
        {
            List<string> lines = new List<string>();
            foreach (Canvas c in RootCanvases())
                DescribeNode(c.transform, 0, all, lines);
            return lines;
        }

        // ---- shared with the UI and EventSystems stand-ins ----

        internal static int SortingOrderOf(GameObject go)
        {
            Canvas root = null;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null)
                    root = c;
            }
            return root != null ? root.sortingOrder : 0;
        }

        internal static bool GroupsAllowInteraction(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled)
                        continue;
                    if (!g.interactable)
                        return false;
                    if (g.ignoreParentGroups)
                        return true;
                }
            }
            return true;
        }

        internal static bool GroupsBlockRaycasts(GameObject go, out GameObject passer)
        {
            passer = null;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled)
                        continue;
                    if (!g.blocksRaycasts)
                    {
                        passer = t.gameObject;
                        return false;
                    }
                    if (g.ignoreParentGroups)
                        return true;
                }
            }
            return true;
        }

        // The first object from go upward with an active, enabled component implementing T.
        internal static GameObject HandlerOf<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (Component c in t.GetComponents<Component>())
                {
                    if (c is T && Live(c))
                        return t.gameObject;
                }
            }
            return null;
        }

        // Runs the action on each handler of the first object from go upward that has one; an
        // exception in a handler is reported and the others still run.
        internal static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> run) where T : class, IEventSystemHandler
        {
            GameObject target = HandlerOf<T>(go);
            if (target == null)
                return null;
            foreach (Component c in target.GetComponents<Component>())
            {
                T h = c as T;
                if (h == null || !Live(c))
                    continue;
                try
                {
                    run(h);
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                }
            }
            return target;
        }

        // ---- internals ----

        private struct Node
        {
            public GameObject go;
            public int depth;
            public int index;
            public int sortingOrder;
        }

        private static bool Live(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null ? c.gameObject.activeInHierarchy : b.isActiveAndEnabled;
        }

        private static List<Canvas> RootCanvases()
        {
            return Object.FindObjectsOfType<Canvas>()
                .Where(c => c != null && c.enabled && c.gameObject.activeInHierarchy && c.isRootCanvas)
                .OrderBy(c => c.sortingOrder).ToList();
        }

        // Every active object under an active root Canvas, in drawing order (later is on top).
        private static List<Node> DrawOrder()
        {
            List<Node> order = new List<Node>();
            foreach (Canvas c in RootCanvases())
                Walk(c.transform, 0, c.sortingOrder, order);
            return order;
        }

        private static void Walk(Transform t, int depth, int sorting, List<Node> order)
        {
            if (!t.gameObject.activeSelf)
                return;
            Canvas nested = depth > 0 ? t.GetComponent<Canvas>() : null;
            if (nested != null && !nested.enabled)
                return;
            order.Add(new Node { go = t.gameObject, depth = depth, index = order.Count, sortingOrder = sorting });
            for (int i = 0; i < t.childCount; i++)
                Walk(t.GetChild(i), depth + 1, sorting, order);
        }

        private static bool CanPress(GameObject go, out string why)
        {
            why = null;
            if (go == null)
            {
                why = "no such object";
                return false;
            }
            if (!go.activeInHierarchy)
            {
                why = go.name + ": inactive";
                return false;
            }
            Canvas root = null;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c == null)
                    continue;
                if (!c.enabled)
                {
                    why = go.name + ": Canvas " + c.name + " is disabled";
                    return false;
                }
                root = c;
            }
            if (root == null)
            {
                why = go.name + ": not under a Canvas";
                return false;
            }
            if (!GroupsBlockRaycasts(go, out GameObject passer))
            {
                why = go.name + ": the CanvasGroup on " + passer.name + " lets presses through";
                return false;
            }
            if (!HasTarget(go.transform) && AncestorTarget(go.transform) == null)
            {
                why = go.name + ": nothing visible to press (no enabled raycast-target Graphic on it, in it or under it)";
                return false;
            }
            return true;
        }

        private static bool HasTarget(Transform t)
        {
            if (!t.gameObject.activeSelf)
                return false;
            foreach (Graphic g in t.GetComponents<Graphic>())
            {
                if (g.enabled && g.raycastTarget)
                    return true;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                if (HasTarget(t.GetChild(i)))
                    return true;
            }
            return false;
        }

        // A press on an object that is not a target itself lands on the nearest target behind it.
        private static GameObject AncestorTarget(Transform t)
        {
            for (Transform p = t.parent; p != null; p = p.parent)
            {
                foreach (Graphic g in p.GetComponents<Graphic>())
                {
                    if (g.enabled && g.raycastTarget)
                        return p.gameObject;
                }
            }
            return null;
        }

        private static string Name(GameObject go)
        {
            return go != null ? go.name : "?";
        }

        private static string Path(GameObject go)
        {
            string p = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
                p = t.name + "/" + p;
            return p;
        }

        // Adds the lines of t's subtree; returns whether anything was added.
        private static bool DescribeNode(Transform t, int depth, bool all, List<string> lines)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf)
                return false;
            if (depth > 0 && t.GetComponent<Canvas>() is Canvas nested && !nested.enabled)
                return false;
            foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
            {
                if (g.enabled && g.alpha <= 0f)
                    return false;
            }

            List<string> parts = new List<string>();
            Own(go, all, parts);
            HashSet<Transform> merged = new HashSet<Transform>();
            if (go.GetComponent<Selectable>() != null)
            {
                // A plain label under a button or toggle is shown on the button's line.
                for (int i = 0; i < t.childCount; i++)
                {
                    Transform c = t.GetChild(i);
                    Text label = c.GetComponent<Text>();
                    if (!all && c.gameObject.activeSelf && c.childCount == 0 && label != null && c.GetComponent<Selectable>() == null)
                    {
                        if (label.enabled && label.text.Length > 0 && go.GetComponent<InputField>() == null && go.GetComponent<Dropdown>() == null)
                            parts.Add(Quote(label.text));
                        merged.Add(c);
                    }
                }
            }

            int at = lines.Count;
            bool any = false;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                if (!merged.Contains(c))
                    any |= DescribeNode(c, depth + 1, all, lines);
            }
            if (parts.Count == 0 && !any && !all && depth > 0)
                return false;
            string line = new string(' ', depth * 2) + go.name + (parts.Count > 0 ? " " + string.Join(" ", parts) : "");
            lines.Insert(at, line);
            return true;
        }

        private static void Own(GameObject go, bool all, List<string> parts)
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0)
                parts.Add(Quote(text.text));
            Selectable sel = go.GetComponent<Selectable>();
            if (sel != null)
            {
                string kind = sel is Button ? "button" : sel is Toggle ? "toggle" : sel is Dropdown ? "dropdown" : sel is InputField ? "input" : "selectable";
                string state = "";
                if (sel is Toggle tg)
                    kind += tg.isOn ? " on" : " off";
                if (sel is Dropdown dd)
                    kind += " " + dd.value + (dd.value < dd.options.Count ? " " + Quote(dd.options[dd.value].text ?? "") : "");
                if (sel is InputField f)
                    kind += " " + Quote(f.text);
                if (!sel.enabled)
                    state = ": disabled";
                else if (!sel.IsInteractable())
                    state = ": not interactable";
                else if (!GroupsBlockRaycasts(go, out _))
                    state = ": presses pass through";
                else if (!HasTarget(go.transform))
                    state = ": hidden";
                parts.Add("[" + kind + state + "]");
            }
            Image img = go.GetComponent<Image>();
            if (img != null)
            {
                if (all)
                    parts.Add("(image" + (img.enabled ? "" : " off") + (img.sprite != null ? " " + img.sprite.name : "") + ")");
                else if (img.enabled && img.sprite != null)
                    parts.Add("(" + img.sprite.name + ")");
                if (img.enabled && img.fillAmount < 1f)
                    parts.Add("fill " + Mathf.RoundToInt(img.fillAmount * 100f) + "%");
            }
        }

        private static string Quote(string s)
        {
            return "\"" + s.Replace("\r", "").Replace("\n", " / ") + "\"";
        }
    }
}
