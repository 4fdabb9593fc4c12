// Stand-in for the Unity engine's Camera: a perspective camera component. It draws nothing; it
// answers the screen/viewport/world conversions from its transform's position and rotation, the
// field of view and the 1080 x 1920 screen. focalLength is tied to fieldOfView through the
// engine's default 36 x 24 mm sensor. Camera.main is the first enabled camera on an active
// object tagged "MainCamera".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        private const float SensorHalfHeight = 12f;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        public float focalLength
        {
            get => SensorHalfHeight / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            set => fieldOfView = 2f * (float)Math.Atan(SensorHalfHeight / value) * Mathf.Rad2Deg;
        }

        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Enabled())
                {
                    if (c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Enabled cameras of active objects, by depth (creation order among equal depths).
        public static Camera[] allCameras => Enabled().ToArray();

        public static int allCamerasCount => Enabled().Count;

        private static List<Camera> Enabled()
        {
            List<Camera> list = new List<Camera>();
            foreach (Camera c in FindObjectsOfType<Camera>())
            {
                if (c.enabled && c.gameObject.activeInHierarchy)
                {
                    list.Add(c);
                }
            }
            List<Camera> sorted = new List<Camera>();
            foreach (Camera c in list)
            {
                int i = sorted.Count;
                while (i > 0 && sorted[i - 1].depth > c.depth)
                {
                    i--;
                }
                sorted.Insert(i, c);
            }
            return sorted;
        }

        private float TanHalfFov => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        // z of the viewport point is the distance in front of the camera, in world units.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = TanHalfFov * position.z;
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3((position.x * 2f - 1f) * halfWidth, (position.y * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = TanHalfFov * local.z;
            float halfWidth = halfHeight * aspect;
            return new Vector3(local.x / halfWidth * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        // The ray starts on the near clip plane and runs away from the camera through the point.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, origin - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
