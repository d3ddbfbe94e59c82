// Stand-in for the game engine: camera, drawing and sound state (nothing is rendered or played), and
// the small 2D physics queries, computed from the objects' positions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The screen size is fixed at 1080 by 1920 in this stub, unlike Unity, where it follows the
    /// actual window or device display.
    /// </summary>
    public static class Screen
    {
        public static int width { get; } = 1080;
        public static int height { get; } = 1920;
    }

    /// <summary>An orthographic camera looking along +z; the one tagged MainCamera is main.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ViewportToWorldPoint(Vector3 viewport) => new Vector3(
            transform.position.x + (viewport.x - 0.5f) * 2 * HalfWidth,
            transform.position.y + (viewport.y - 0.5f) * 2 * orthographicSize,
            transform.position.z + viewport.z);

        public Vector3 ScreenToWorldPoint(Vector3 screen) =>
            ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z));

        public Vector3 WorldToScreenPoint(Vector3 world) => new Vector3(
            ((world.x - transform.position.x) / (2 * HalfWidth) + 0.5f) * Screen.width,
            ((world.y - transform.position.y) / (2 * orthographicSize) + 0.5f) * Screen.height,
            world.z - transform.position.z);
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; set; }
    }

    public class Material
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        Material _material;

        public bool enabled { get; set; } = true;

        /// <summary>Each renderer gets its own instance on first use.</summary>
        public Material material { get => _material ??= new Material(); set => _material = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Mesh
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; private set; }

        /// <summary>A flat mesh with no lighting here: there are no normals to keep.</summary>
        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
                return;
            var min = new Vector3(vertices.Min(v => v.x), vertices.Min(v => v.y), vertices.Min(v => v.z));
            var max = new Vector3(vertices.Max(v => v.x), vertices.Max(v => v.y), vertices.Max(v => v.z));
            bounds = new Bounds((min + max) / 2, max - min);
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, value);
        }

        public Vector3 GetPosition(int index) => _positions[index];
        public void SetPosition(int index, Vector3 position) => _positions[index] = position;

        public int GetPositions(Vector3[] positions)
        {
            int count = Math.Min(positions.Length, _positions.Length);
            Array.Copy(_positions, positions, count);
            return count;
        }

        public void SetPositions(Vector3[] positions) => Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only sets the flag here, and the flag never turns false again, while Unity emits
        /// particles and clears isPlaying once the system stops.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class AnimationClip
    {
        public float length { get; set; }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only sets the flag here and it stays set, while Unity's Animation.isPlaying turns
        /// false when the clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        /// <summary>The last trigger set, which is the state the buttons animate to.</summary>
        internal string trigger;

        public void SetTrigger(string name) => trigger = name;
    }

    /// <summary>Plays nothing: each Play logs a line as the speaker.</summary>
    public class AudioSource : Behaviour
    {
        public float pitch { get; set; } = 1;

        public void Play() => Debug.Log($"[sound] {name} (pitch {pitch:0.00}, volume {AudioListener.volume:0})");
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class Collider2D : Behaviour
    {
        /// <summary>The size that the scene gives the collider; its bounds are centred on the object.</summary>
        public Vector2 size = Vector2.one;

        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class PolygonCollider2D : Collider2D
    {
        readonly List<Vector2[]> _paths = new List<Vector2[]>();

        public int pathCount
        {
            get => _paths.Count;
            set
            {
                while (_paths.Count > value)
                    _paths.RemoveAt(_paths.Count - 1);
                while (_paths.Count < value)
                    _paths.Add(new Vector2[0]);
            }
        }

        public void SetPath(int index, Vector2[] points) => _paths[index] = points.ToArray();

        /// <summary>Fills results with the other enabled colliders whose centre lies inside a path.</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            // The contact filter is ignored in this stub, so triggers, layers and depth never
            // narrow the results, unlike Unity, which applies the filter.
            if (!enabled)
                return 0;
            int count = 0;
            foreach (var collider in FindObjectsOfType<Collider2D>())
            {
                if (count == results.Length)
                    break;
                if (collider != this && collider.enabled && _paths.Any(p => Inside(p, (Vector2)collider.transform.position - (Vector2)transform.position)))
                    results[count++] = collider;
            }
            return count;
        }

        static bool Inside(Vector2[] path, Vector2 point)
        {
            bool inside = false;
            for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
            {
                if ((path[i].y > point.y) != (path[j].y > point.y) &&
                    point.x < (path[j].x - path[i].x) * (point.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
                    inside = !inside;
            }
            return inside;
        }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useDepth, useLayerMask, useNormalAngle, useOutsideDepth, useOutsideNormalAngle;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>The enabled colliders whose centre comes within radius of the ray from origin.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction)
        {
            var dir = ((Vector3)direction).normalized;
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).Where(c =>
            {
                Vector3 offset = (Vector2)c.transform.position - origin;
                float along = Math.Max(0, offset.x * dir.x + offset.y * dir.y);
                return Vector3.Distance(offset, dir * along) <= radius;
            }).Select(c => new RaycastHit2D { collider = c }).ToArray();
        }
    }
}
