// Stand-in for the Unity engine's art assets: Shader, Material, Mesh, Texture, Texture2D, Sprite,
// TerrainData and RuntimeAnimatorController. They are blank placeholders that keep what is set on
// them (a material its colours, floats and texture; a mesh its bounds); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        public Shader(string name)
        {
            this.name = name;
        }

        // There is no shader library here: each name stands for one placeholder shader.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // Unlike Unity, whose Shader.Find gives null for a name it cannot find, every
            // non-empty name here yields a shader. It is made on the first request and the same
            // one is returned for that name afterwards.
            if (!s_Shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader(name);
                s_Shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "Material";
        }

        // A copy of another material, as `new Material(source)` and Renderer.material make.
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return m_Colors.TryGetValue(name, out Color c) ? c : Color.white;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return m_Floats.TryGetValue(name, out float f) ? f : 0f;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return m_Textures.TryGetValue(name, out Texture t) ? t : null;
        }

        public bool HasProperty(string name)
        {
            // This is true only for names set on this material or copied from a source material.
            // Unity instead checks whether the material's shader declares the property, so a
            // declared but unset property reads false here and true in Unity.
            return m_Colors.ContainsKey(name) || m_Floats.ContainsKey(name) || m_Textures.ContainsKey(name);
        }
    }

    public class Mesh : Object
    {
        // A placeholder mesh is a unit cube around its origin unless told otherwise.
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);

        public Mesh()
        {
        }

        internal Mesh(Mesh source)
        {
            name = source.name + " Instance";
            bounds = source.bounds;
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(1000f, 600f, 1000f);
    }

    public class RuntimeAnimatorController : Object
    {
    }
}
