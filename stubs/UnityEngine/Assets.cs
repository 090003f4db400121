// Engine stand-in: meshes, materials, shaders and textures. Nothing is drawn; they hold the values set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}
	public partial class MeshFilter : Component
	{
		/// <summary>
		/// Unity's mesh getter hands this filter its own copy of the shared mesh; here it returns
		/// the shared mesh itself, making an empty one if none is set.
		/// </summary>
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
		public Mesh sharedMesh { get; set; }
	}

	public partial class Shader : Object { }

	public partial class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public void SetTexture(int nameID, Texture value) { properties["#" + nameID] = value; }
		public Texture GetTexture(string name) { return properties.TryGetValue(name, out object v) ? v as Texture : null; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }
	public partial class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
	public partial class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
		}
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		public void Apply() { }
	}
}
