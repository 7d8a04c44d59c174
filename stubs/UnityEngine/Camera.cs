// Stand-in for UnityEngine.Camera: nothing is drawn; the camera holds its settings and turns screen
// points into rays (perspective projection from its transform, fieldOfView, nearClipPlane and the
// Screen size) for the mouse and touch paths.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [field: SerializeField]
        public float fieldOfView { get; set; } = 60f;

        [field: SerializeField]
        public float nearClipPlane { get; set; } = 0.3f;

        [field: SerializeField]
        public Color backgroundColor { get; set; }

        // The first enabled camera on an active scene object tagged "MainCamera", else the first
        // enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in EngineLoop.SceneObjects(false, false))
                {
                    foreach (Component component in go.components)
                    {
                        Camera camera = component as Camera;
                        if (camera is null || !camera.enabled)
                            continue;
                        if (go.tag == "MainCamera")
                            return camera;
                        if (first is null)
                            first = camera;
                    }
                }
                return first;
            }
        }

        // The ray starts on the near plane.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * tan * aspect, (position.y / Screen.height * 2f - 1f) * tan, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }
    }
}
