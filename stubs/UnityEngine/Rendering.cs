// Stand-in for Unity's renderers, materials, textures, lights, particles and gizmos: they keep their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool enabledValue = true;
        [SerializeField]
        private Material[] sharedMaterialSlots = new Material[1];
        // The copies this renderer made for .material and .materials. Instantiate does not copy
        // them, so a cloned renderer makes its own, as in Unity.
        private Material[] ownCopies;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }

        public Material sharedMaterial
        {
            get { return sharedMaterialSlots[0]; }
            set { sharedMaterialSlots[0] = value; }
        }

        // As in Unity, setting material assigns the shared material, and reading it replaces the
        // shared material by a copy that this renderer owns (an empty material if there was none).
        public Material material
        {
            get { return materials[0]; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Array.Resize(ref ownCopies, sharedMaterialSlots.Length);
                for (int i = 0; i < sharedMaterialSlots.Length; i++)
                {
                    if (ownCopies[i] == null || !ReferenceEquals(ownCopies[i], sharedMaterialSlots[i]))
                    {
                        Material source = sharedMaterialSlots[i];
                        ownCopies[i] = source != null ? new Material(source) { name = source.name + " (Instance)" } : new Material();
                        sharedMaterialSlots[i] = ownCopies[i];
                    }
                }
                return (Material[])sharedMaterialSlots.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        [SerializeField]
        private Vector3[] positions = { Vector3.zero, Vector3.forward };

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    // Property values live in dictionaries keyed by Shader.PropertyToID; Instantiate(material) does
    // not carry them, the copy constructor does.
    public class Material : Object
    {
        private Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private Dictionary<int, float> floats = new Dictionary<int, float>();
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            colors[Shader.PropertyToID(name)] = value;
        }

        // A color never set reads as white, the default tint of Unity's standard shaders.
        public Color GetColor(string name)
        {
            return colors.TryGetValue(Shader.PropertyToID(name), out Color c) ? c : Color.white;
        }

        public void SetFloat(int nameID, float value)
        {
            floats[nameID] = value;
        }
    }

    public static class Shader
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class RenderTexture : Texture
    {
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    public class Sprite : Object
    {
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public class Projector : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only sets the isPlaying flag. Unlike Unity, no particles are emitted, and the flag does
        /// not clear by itself when a non-looping system finishes.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        /// <summary>
        /// Draws nothing, unlike Unity, which draws the line in the Scene view when called from a
        /// gizmo callback.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
