// Stand-in for Unity (UnityEngine): textures, materials, renderers, particles and GUITexture.
// Not Unity's code: written from what src/ calls. Nothing is drawn; pixels and PNG are real.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int w, h;

		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	// pixels bottom row first, as Unity's
	public class Texture2D : Texture
	{
		Color[] pix;

		public Texture2D (int width, int height) { Resize(width, height); }

		void Resize (int width, int height)
		{
			w = width;
			h = height;
			pix = new Color[w * h];
		}

		public Color[] GetPixels () { return (Color[])pix.Clone(); }
		public void SetPixels (Color[] colors) { Array.Copy(colors, pix, pix.Length); }
		/// <summary>
		/// Does nothing in this stub, because the pixels live only in the array; Unity's Apply
		/// uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply () { }

		// the screen holds the main camera's background colour
		public void ReadPixels (Rect source, int destX, int destY)
		{
			// This stub fills the area with the main camera's background colour at full alpha,
			// where Unity copies what was actually rendered.
			var bg = Camera.main.backgroundColor;
			bg.a = 1f;
			for (int y = destY; y < destY + (int)source.height && y < h; y++) {
				for (int x = destX; x < destX + (int)source.width && x < w; x++) pix[y * w + x] = bg;
			}
		}

		public byte[] EncodeToPNG ()
		{
			var raw = new byte[w * h * 4];
			for (int i = 0; i < pix.Length; i++) {
				var c = pix[(h - 1 - i / w) * w + i % w];
				raw[i * 4] = Byte(c.r);
				raw[i * 4 + 1] = Byte(c.g);
				raw[i * 4 + 2] = Byte(c.b);
				raw[i * 4 + 3] = Byte(c.a);
			}
			var ms = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(raw, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
			return ms.ToArray();
		}
		static byte Byte (float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		// false, and the texture as it was, where the bytes are no image
		public bool LoadImage (byte[] data)
		{
			StbImageSharp.ImageResult img;
			try {
				img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				return false;
			}
			Resize(img.Width, img.Height);
			var d = img.Data;
			for (int i = 0; i < pix.Length; i++) {
				pix[(h - 1 - i / w) * w + i % w] = new Color(d[i * 4] / 255f, d[i * 4 + 1] / 255f, d[i * 4 + 2] / 255f, d[i * 4 + 3] / 255f);
			}
			return true;
		}

		internal override Object Copy ()
		{
			var t = (Texture2D)MemberwiseClone();
			t.pix = GetPixels();
			return t;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Texture mainTexture;

		internal Material () { }
		public Material (Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public void SetColor (string propertyName, Color color) { colors[propertyName] = color; }
		public Color GetColor (string propertyName)
		{
			Color c;
			colors.TryGetValue(propertyName, out c);
			return c;
		}
		internal override Object Copy () { return new Material(this); }
	}

	public class Renderer : Behaviour
	{
		Material mat;

		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[2];

		public float startWidth, endWidth;
		public Color startColor, endColor;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool receiveShadows = true;

		public void SetWidth (float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors (Color start, Color end) { startColor = start; endColor = end; }
		public void SetPosition (int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition (int index) { return points[index]; }
	}

	public class ParticleSystem : Component
	{
		public int particleCount;

		/// <summary>
		/// This stub only raises the count; Unity's Emit spawns particles that then move and
		/// expire.
		/// </summary>
		public void Emit (int count) { particleCount += count; }
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// in screen pixels: position and scale are fractions of the screen, pixelInset is added
		public bool HitTest (Vector3 screenPosition, Camera camera)
		{
			// This stub ignores the camera argument; Unity's hit test uses it.
			Vector3 p = transform.position, s = transform.localScale;
			var r = new Rect(
				p.x * Screen.width - s.x * Screen.width / 2f + pixelInset.x,
				p.y * Screen.height - s.y * Screen.height / 2f + pixelInset.y,
				s.x * Screen.width + pixelInset.width,
				s.y * Screen.height + pixelInset.height);
			return r.Contains(screenPosition);
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}
