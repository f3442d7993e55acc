// Stand-in for the engine (UnityEngine): materials, renderers, colliders, the camera and picking.
// Nothing is drawn: a renderer is a unit quad scaled by its transform, facing the camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name, Color color)
        {
            this.name = name;
            this.color = color;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        private Material[] shown = new Material[0];
        private readonly HashSet<Material> instances = new HashSet<Material>();

        public bool enabled = true;

        /// <summary>
        /// Both directions copy the array. Reading gives each slot a copy of its material that is
        /// this renderer's own, made once, so a colour written to it changes only this object.
        /// </summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shown.Length; i++)
                {
                    if (!instances.Contains(shown[i]))
                    {
                        shown[i] = new Material(shown[i]);
                        instances.Add(shown[i]);
                    }
                }
                return (Material[])shown.Clone();
            }
            set { shown = (Material[])value.Clone(); }
        }

        /// <summary>
        /// The materials as they are, for looking at without making copies.
        /// </summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])shown.Clone(); }
        }

        public Bounds bounds
        {
            get { return new Bounds(transform.position, new Vector3(transform.localScale.x, transform.localScale.y, 0)); }
        }

        internal override void CopyFrom(Component source)
        {
            Renderer other = (Renderer)source;
            enabled = other.enabled;
            shown = (Material[])other.shown.Clone();
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Orthographic only, looking along +z.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public Color backgroundColor;
        public bool orthographic = true;
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return (Camera)EngineHost.FindLive(typeof(Camera)); }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 eye = transform.position;
            float x = eye.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect;
            float y = eye.y + (position.y / Screen.height * 2 - 1) * orthographicSize;
            return new Ray(new Vector3(x, y, eye.z), new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float x = ((position.x - eye.x) / (orthographicSize * aspect) + 1) * 0.5f * Screen.width;
            float y = ((position.y - eye.y) / orthographicSize + 1) * 0.5f * Screen.height;
            return new Vector3(x, y, position.z - eye.z);
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled collider of a live object whose quad the ray passes through.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (Component component in EngineHost.Live(typeof(Collider)))
            {
                Collider collider = (Collider)component;
                Transform transform = collider.transform;
                if (!collider.enabled || ray.direction.z == 0)
                    continue;
                float distance = (transform.position.z - ray.origin.z) / ray.direction.z;
                Vector3 point = ray.origin + ray.direction * distance;
                if (distance < 0 || (hit && distance >= hitInfo.distance) ||
                    Mathf.Abs(point.x - transform.position.x) > 0.5f * transform.localScale.x ||
                    Mathf.Abs(point.y - transform.position.y) > 0.5f * transform.localScale.y)
                    continue;
                hit = true;
                hitInfo = new RaycastHit { collider = collider, distance = distance };
            }
            return hit;
        }
    }
}
