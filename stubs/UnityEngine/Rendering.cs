// Stand-in for Unity's rendering side: renderers, sprites, meshes, materials, the camera's
// screen-to-world mapping, gizmos and animation curves. Nothing is drawn; the state is kept so the
// game's scripts and the host can read it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] materialList = new Material[0];

        public bool enabled { get; set; } = true;

        /// <summary>
        /// Returns and sets the shared material itself, unlike Unity, which copies it for this
        /// renderer on first use so changes stay local.
        /// </summary>
        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        public Material sharedMaterial
        {
            get { return materialList.FirstOrDefault(); }
            set
            {
                if (materialList.Length == 0)
                {
                    materialList = new Material[1];
                }
                materialList[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])materialList.Clone(); }
            set { materialList = (Material[])value.Clone(); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>
        /// The same Mesh object as sharedMesh, while Unity's mesh getter makes a copy for this
        /// filter on first use.
        /// </summary>
        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] vertexList = new Vector3[0];
        private readonly List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices
        {
            get { return (Vector3[])vertexList.Clone(); }
            set { vertexList = (Vector3[])value.Clone(); }
        }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set
            {
                while (subMeshes.Count < value)
                {
                    subMeshes.Add(new int[0]);
                }
                subMeshes.RemoveRange(value, subMeshes.Count - value);
            }
        }

        public int[] triangles
        {
            get { return subMeshes.SelectMany(t => t).ToArray(); }
            set
            {
                subMeshCount = 1;
                SetTriangles(value, 0);
            }
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])subMeshes[submesh].Clone();
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            subMeshes[submesh] = (int[])triangles.Clone();
        }
    }

    public sealed class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public sealed class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        // A blank sprite of the given size in world units, centred on its pivot.
        public static Sprite Create(string name, Vector2 size)
        {
            return new Sprite { name = name, bounds = new Bounds(Vector3.zero, size) };
        }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Any camera tagged MainCamera counts, enabled or not, where Unity's Camera.main takes
        /// only an enabled one.
        /// </summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        public float orthographicSize { get; set; } = 5f;

        // An orthographic camera looking along +Z: the screen centre maps to the camera position.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            Vector3 origin = transform.position;
            return new Vector3(
                origin.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
                origin.y + (position.y / Screen.height * 2f - 1f) * halfHeight,
                origin.z + position.z);
        }
    }

    // Gizmos are drawn by the editor only; there is no editor here, so nothing is drawn.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    // Evaluates straight between keys (Unity uses tangents) and holds the end values outside them.
    [Serializable]
    public sealed class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys.OrderBy(k => k.time).ToArray();
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    float t = Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time);
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, t);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
