// Stand-in for Unity's rendering types (Camera, Renderer, Material, Mesh, Texture2D, RenderTexture,
// TextMesh...): nothing is drawn; they keep the state the code sets. Camera projects with plain
// perspective/orthographic math so screen and world points stay consistent.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// A camera; projects between world, viewport (0..1) and screen (pixels) space.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		/// <summary>
		/// The first enabled camera tagged "MainCamera".
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (Object found in Host.FindActive(typeof(Camera)))
				{
					Camera camera = (Camera)found;
					if (camera.enabled && camera.gameObject.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		public float pixelWidth
		{
			get { return (this.targetTexture != null ? this.targetTexture.width : Screen.width) * this.rect.width; }
		}

		public float pixelHeight
		{
			get { return (this.targetTexture != null ? this.targetTexture.height : Screen.height) * this.rect.height; }
		}

		public float aspect
		{
			get { return this.pixelHeight > 0f ? this.pixelWidth / this.pixelHeight : 1f; }
		}

		/// <summary>
		/// Renders into targetTexture; nothing is drawn here.
		/// </summary>
		public void Render()
		{
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(this.transform.rotation) * (position - this.transform.position);
			Vector2 half = this.HalfSize(local.z);
			return new Vector3(local.x / half.x * 0.5f + 0.5f, local.y / half.y * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = this.HalfSize(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
			return this.transform.position + this.transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return this.ViewportToScreenPoint(this.WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return this.ViewportToWorldPoint(this.ScreenToViewportPoint(position));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3((position.x - this.rect.x * Screen.width) / this.pixelWidth, (position.y - this.rect.y * Screen.height) / this.pixelHeight, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * this.pixelWidth + this.rect.x * Screen.width, position.y * this.pixelHeight + this.rect.y * Screen.height, position.z);
		}

		/// <summary>
		/// The ray from the near plane through the screen point.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = this.ScreenToWorldPoint(new Vector3(position.x, position.y, this.nearClipPlane));
			Vector3 far = this.ScreenToWorldPoint(new Vector3(position.x, position.y, this.nearClipPlane + 1f));
			return new Ray(near, far - near);
		}

		/// <summary>
		/// Half the width and height of the view at the given distance.
		/// </summary>
		private Vector2 HalfSize(float distance)
		{
			float halfHeight = this.orthographic ? this.orthographicSize : Mathf.Abs(distance) * (float)System.Math.Tan(this.fieldOfView * 0.5f * Mathf.Deg2Rad);
			halfHeight = Mathf.Max(halfHeight, 1E-06f);
			return new Vector2(halfHeight * this.aspect, halfHeight);
		}
	}

	/// <summary>
	/// Draws a mesh with materials; keeps the materials and the enabled state.
	/// </summary>
	public class Renderer : Component
	{
		private Material[] materialArray = new Material[1];
		private bool instanced;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return this.materialArray.Length > 0 ? this.materialArray[0] : null; }
			set { this.sharedMaterials = new[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])this.materialArray.Clone(); }
			set { this.materialArray = (Material[])value.Clone(); this.instanced = false; }
		}

		/// <summary>
		/// The renderer's own copy of its first material, made on first use as Unity does.
		/// </summary>
		public Material material
		{
			get
			{
				if (!this.instanced && this.materialArray.Length > 0 && this.materialArray[0] != null)
				{
					this.materialArray[0] = new Material(this.materialArray[0]);
				}
				this.instanced = true;
				return this.sharedMaterial;
			}
			set
			{
				this.sharedMaterial = value;
				this.instanced = true;
			}
		}
	}

	/// <summary>
	/// Draws the mesh of the MeshFilter beside it.
	/// </summary>
	public class MeshRenderer : Renderer
	{
	}

	/// <summary>
	/// Draws a skinned (animated) mesh.
	/// </summary>
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	/// <summary>
	/// Holds the mesh a MeshRenderer draws.
	/// </summary>
	public class MeshFilter : Component
	{
		private Mesh meshValue;

		public Mesh sharedMesh
		{
			get { return this.meshValue; }
			set { this.meshValue = value; }
		}

		public Mesh mesh
		{
			get { return this.meshValue ?? (this.meshValue = new Mesh()); }
			set { this.meshValue = value; }
		}
	}

	/// <summary>
	/// Geometry: vertices, triangles and texture coordinates.
	/// </summary>
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];

		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			Bounds result = new Bounds(this.vertices.Length > 0 ? this.vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 vertex in this.vertices)
			{
				result.Encapsulate(vertex);
			}
			this.bounds = result;
		}

		/// <summary>
		/// Recomputes the normals for lighting; nothing is lit here.
		/// </summary>
		public void RecalculateNormals()
		{
		}

		public void Clear()
		{
			this.vertices = new Vector3[0];
			this.triangles = new int[0];
			this.uv = new Vector2[0];
		}
	}

	/// <summary>
	/// A material: colour, texture and its offset and scale.
	/// </summary>
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);

		internal Material(Material source)
		{
			this.name = source.name;
			this.color = source.color;
			this.mainTexture = source.mainTexture;
			this.mainTextureOffset = source.mainTextureOffset;
			this.mainTextureScale = source.mainTextureScale;
		}

		private Material()
		{
		}
	}

	/// <summary>
	/// The base of textures.
	/// </summary>
	public class Texture : Object
	{
		public virtual int width { get; set; }

		public virtual int height { get; set; }
	}

	/// <summary>
	/// Pixel formats of textures.
	/// </summary>
	public enum TextureFormat
	{
		ARGB32 = 5,
		RGB24 = 3,
		RGBA32 = 4
	}

	/// <summary>
	/// A texture whose pixels the code can read and write.
	/// </summary>
	public class Texture2D : Texture
	{
		private Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			this.pixels = new Color[width * height];
		}

		/// <summary>
		/// A blank placeholder (Resources art): 4x4 white.
		/// </summary>
		private Texture2D() : this(4, 4)
		{
			this.SetPixels(Array.ConvertAll(this.pixels, c => Color.white));
		}

		public TextureFormat format { get; private set; }

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, this.width - 1);
			y = Mathf.Clamp(y, 0, this.height - 1);
			return this.pixels[y * this.width + x];
		}

		public Color[] GetPixels()
		{
			return (Color[])this.pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, this.pixels, Math.Min(colors.Length, this.pixels.Length));
		}

		/// <summary>
		/// Uploads the pixels to the graphics card; nothing to do here.
		/// </summary>
		public void Apply()
		{
		}

		public void Compress(bool highQuality)
		{
		}

		/// <summary>
		/// Copies screen pixels into the texture; nothing is rendered here, so the area becomes the camera's clear black.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					if (destX + x < this.width && destY + y < this.height)
					{
						this.pixels[(destY + y) * this.width + destX + x] = Color.black;
					}
				}
			}
		}

		/// <summary>
		/// The pixels as a PNG file (8-bit RGBA).
		/// </summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = this.height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < this.width; x++)
				{
					Color c = this.pixels[y * this.width + x];
					raw.Write(new[] { ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a) }, 0, 4);
				}
			}
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(zlib);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, this.width);
			WriteInt(header, 4, this.height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			WriteInt(chunk, 0, data.Length);
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			Array.Copy(data, 0, chunk, 8, data.Length);
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < data.Length + 8; i++)
			{
				crc ^= chunk[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
				}
			}
			WriteInt(chunk, data.Length + 8, (int)~crc);
			stream.Write(chunk, 0, chunk.Length);
		}

		private static byte ToByte(float value)
		{
			return (byte)Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
		}

		private static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}
	}

	/// <summary>
	/// A texture a camera renders into.
	/// </summary>
	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return new RenderTexture(width, height, depthBuffer);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}

	/// <summary>
	/// A 2D image cut from a texture.
	/// </summary>
	public class Sprite : Object
	{
	}

	/// <summary>
	/// A font asset.
	/// </summary>
	public class Font : Object
	{
	}

	/// <summary>
	/// Text drawn in the world.
	/// </summary>
	public class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;

		public Color color { get; set; } = Color.white;
	}
}
