// Stand-in for Unity's Canvas, CanvasGroup (UnityEngine) and CanvasScaler (UnityEngine.UI). A root
// Canvas (no Canvas above it) is a screen-space overlay: the engine drives its RectTransform to
// cover the whole screen (Screen.width x Screen.height, pivot at the centre), so UI world positions
// are screen pixels. A disabled Canvas hides and blocks nothing. CanvasGroup alpha is clamped to
// 0..1; interactable and blocksRaycasts apply to the whole subtree unless a lower group has
// ignoreParentGroups.
using System;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        private bool driving;

        public int sortingOrder { get; set; }

        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    if (t.GetComponent<Canvas>() != null)
                        return false;
                }
                return true;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null)
                        root = c;
                }
                return root;
            }
        }

        internal override void EngineUpdate()
        {
            Drive();
        }

        internal static void DriveIfRoot(RectTransform rt)
        {
            Canvas c = rt.GetComponent<Canvas>();
            if (c != null && !c.driving && c.isRootCanvas)
                c.Drive();
        }

        // The overlay canvas covers the screen.
        private void Drive()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || driving || !isRootCanvas)
                return;
            driving = true;
            try
            {
                Vector2 screen = new Vector2(Screen.width, Screen.height);
                Vector2 half = new Vector2(0.5f, 0.5f);
                if (rt.sizeDelta != screen || rt.anchorMin != Vector2.zero || rt.anchorMax != Vector2.zero || rt.pivot != half)
                    rt.Relayout(() => rt.SetRaw(Vector2.zero, Vector2.zero, screen, half));
                Vector3 centre = new Vector3(screen.x / 2f, screen.y / 2f, 0f);
                if (rt.position != centre)
                    rt.position = centre;
                if (rt.localScale != Vector3.one)
                    rt.localScale = Vector3.one;
            }
            finally
            {
                driving = false;
            }
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : EventSystems.UIBehaviour
    {
        // Kept for the record: the stand-in's canvas is always the screen size, so no scaling.
        public float matchWidthOrHeight { get; set; }
    }
}
