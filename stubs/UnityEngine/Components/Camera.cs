// Stand-in for UnityEngine.Camera (Unity engine): an orthographic 2-D camera that holds its values and converts screen/viewport/world points with plain math; it renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float aspectSet = float.NaN;

        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera tagged MainCamera on an active object.
        public static Camera main
        {
            get
            {
                foreach (Camera cam in EnabledCameras())
                {
                    if (cam.gameObject.tag == "MainCamera")
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        // The target's size in pixels (the screen's unless a texture is set), times the viewport rect.
        public int pixelWidth
        {
            get { return (int)(TargetWidth() * rect.width); }
        }

        public int pixelHeight
        {
            get { return (int)(TargetHeight() * rect.height); }
        }

        // pixelWidth / pixelHeight unless set.
        public float aspect
        {
            get
            {
                if (!float.IsNaN(aspectSet))
                {
                    return aspectSet;
                }
                return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
            }
            set { aspectSet = value; }
        }

        // The camera looks down +z without rotation; z of a screen/viewport point is its distance in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3(eye.x + (position.x * 2f - 1f) * halfWidth, eye.y + (position.y * 2f - 1f) * halfHeight, eye.z + position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float vx = pixelWidth > 0 ? (position.x - rect.x * TargetWidth()) / pixelWidth : 0f;
            float vy = pixelHeight > 0 ? (position.y - rect.y * TargetHeight()) / pixelHeight : 0f;
            return ViewportToWorldPoint(new Vector3(vx, vy, position.z));
        }

        public void RenderWithShader(Shader shader, string replacementTag)
        {
        }

        // The world box the camera sees (for Renderer.isVisible).
        internal Bounds ViewBounds()
        {
            Vector3 eye = transform.position;
            return new Bounds(new Vector3(eye.x, eye.y, 0f), new Vector3(2f * orthographicSize * aspect, 2f * orthographicSize, float.PositiveInfinity));
        }

        internal static IEnumerable<Camera> EnabledCameras()
        {
            foreach (Camera cam in FindObjectsOfType<Camera>())
            {
                if (cam.enabled)
                {
                    yield return cam;
                }
            }
        }

        private float TargetWidth()
        {
            return targetTexture != null ? targetTexture.width : Screen.width;
        }

        private float TargetHeight()
        {
            return targetTexture != null ? targetTexture.height : Screen.height;
        }
    }
}
