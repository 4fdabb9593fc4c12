// Stand-in for Unity's RectTransform: a Transform with a layout rectangle. Its size is the parent
// rect's size times (anchorMax - anchorMin) plus sizeDelta; its pivot sits at the anchor reference
// point plus anchoredPosition, kept in the Transform's localPosition, so transform.position of a UI
// object is its pivot in screen pixels (the root Canvas covers the screen, pivot at its centre).
// Changing size, anchors or pivot keeps the anchoredPosition of the object and of its children, as
// the engine's layout does. Set anchors first, then anchoredPosition, once the object is parented.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { Relayout(() => _anchorMin = value); }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { Relayout(() => _anchorMax = value); }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { Relayout(() => _sizeDelta = value); }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { Relayout(() => _pivot = value); }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 r = AnchorReference();
                Vector3 p = localPosition;
                return new Vector2(p.x - r.x, p.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference();
                localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z);
            }
        }

        // The rectangle in this object's own space, the pivot at the origin.
        public Rect rect
        {
            get
            {
                Vector2 s = Size();
                return new Rect(-_pivot.x * s.x, -_pivot.y * s.y, s.x, s.y);
            }
        }

        // The rectangle on screen, in pixels (origin bottom left), ignoring rotation.
        public Rect ScreenRect()
        {
            Vector2 s = Size();
            Vector3 p = position;
            Vector3 scale = lossyScale;
            float w = s.x * Mathf.Abs(scale.x);
            float h = s.y * Mathf.Abs(scale.y);
            return new Rect(p.x - _pivot.x * w, p.y - _pivot.y * h, w, h);
        }

        private Vector2 Size()
        {
            Canvas.DriveIfRoot(this);
            Vector2 ps = ParentRect().size;
            return new Vector2(ps.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x,
                ps.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y);
        }

        private Rect ParentRect()
        {
            RectTransform p = parent as RectTransform;
            return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
        }

        // Where anchoredPosition (0,0) puts the pivot, in the parent's space.
        private Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            return new Vector2(pr.xMin + pr.width * Mathf.Lerp(_anchorMin.x, _anchorMax.x, _pivot.x),
                pr.yMin + pr.height * Mathf.Lerp(_anchorMin.y, _anchorMax.y, _pivot.y));
        }

        // Applies a change of the rect, keeping the anchored positions of this object and its tree.
        internal void Relayout(Action change)
        {
            List<RectTransform> tree = new List<RectTransform>();
            Collect(this, tree);
            Vector2[] kept = new Vector2[tree.Count];
            for (int i = 0; i < tree.Count; i++)
                kept[i] = tree[i].anchoredPosition;
            change();
            for (int i = 0; i < tree.Count; i++)
                tree[i].anchoredPosition = kept[i];
        }

        private static void Collect(Transform t, List<RectTransform> into)
        {
            RectTransform rt = t as RectTransform;
            if (rt != null)
                into.Add(rt);
            for (int i = 0; i < t.childCount; i++)
                Collect(t.GetChild(i), into);
        }

        // Sets the layout fields without keeping anchored positions (the root canvas drive).
        internal void SetRaw(Vector2 min, Vector2 max, Vector2 size, Vector2 piv)
        {
            _anchorMin = min;
            _anchorMax = max;
            _sizeDelta = size;
            _pivot = piv;
        }
    }
}
