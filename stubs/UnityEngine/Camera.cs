// Stand-in for the Unity engine's Camera and Screen (a fixed 750x1334 screen and a perspective projection whose point and ray conversions agree).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // The first active, enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineHost.cameras)
                {
                    if (!c.destroyed && c.enabled && c.go.tag == "MainCamera" && c.go.activeInHierarchy) return c;
                }
                return null;
            }
        }

        public int pixelWidth => (int)(rect.width * Screen.width);
        public int pixelHeight => (int)(rect.height * Screen.height);
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

        private float HalfHeight(float depth) => depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);

        // x, y in pixels from the bottom left; z the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 l = Quaternion.Inverse(t.rotation) * (position - t.position);
            float depth = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
            float h = HalfHeight(depth), w = h * aspect;
            float nx = l.x / w, ny = l.y / h;
            return new Vector3(rect.x * Screen.width + (nx + 1f) / 2f * pixelWidth, rect.y * Screen.height + (ny + 1f) / 2f * pixelHeight, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float nx = (position.x - rect.x * Screen.width) / pixelWidth * 2f - 1f;
            float ny = (position.y - rect.y * Screen.height) / pixelHeight * 2f - 1f;
            float h = HalfHeight(position.z), w = h * aspect;
            return t.position + t.rotation * new Vector3(nx * w, ny * h, position.z);
        }

        // From the near plane, away from the camera.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, origin - transform.position);
        }
    }

    public static class Screen
    {
        public static int width => 750;
        public static int height => 1334;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
