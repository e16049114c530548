// Stand-in for Unity's components and assets (UnityEngine), only the members that the game's scripts call.
// Nothing is drawn, played or simulated: the renderer, the audio and the physics are not rebuilt, these
// hold the state that the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine {

	public class Renderer : Component {
		public bool enabled = true;
		Material mMaterial;

		public Material material {
			get {
				if (mMaterial == null)
					mMaterial = new Material();
				return mMaterial;
			}
		}

		// A unit quad scaled by the transform's localScale
		public Bounds bounds {
			get { return new Bounds(transform.position, new Vector3(transform.localScale.x, transform.localScale.y, 0f)); }
		}

		internal override Component Copy() {
			Renderer copy = (Renderer)base.Copy();
			copy.mMaterial = mMaterial == null ? null : new Material(mMaterial);
			return copy;
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	public class Material : Object {
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);
		public Vector2 mainTextureOffset;
		Dictionary<string, Color> mColors = new Dictionary<string, Color>();

		public Material() {
		}

		public Material(Material source) {
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
			mColors = new Dictionary<string, Color>(source.mColors);
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color color) {
			mColors[propertyName] = color;
		}

		public Color GetColor(string propertyName) {
			Color color;
			return mColors.TryGetValue(propertyName, out color) ? color : Color.white;
		}
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Mesh : Object {
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;

		/// <summary>
		/// Empty in this stub, while Unity recomputes the mesh's normals and bounds from its
		/// vertices and triangles; Optimize likewise does nothing here.
		/// </summary>
		public void RecalculateNormals() {
		}

		public void RecalculateBounds() {
		}

		public void Optimize() {
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
	}

	public class PolygonCollider2D : Collider2D {
		public Vector2[] points;
	}

	public struct ContactPoint2D {
		public Vector2 point;
	}

	// The host makes one when it reports a collision
	public class Collision2D {
		public GameObject gameObject { get; private set; }
		public ContactPoint2D[] contacts { get; private set; }

		public Collision2D(GameObject gameObject, params Vector2[] points) {
			this.gameObject = gameObject;
			contacts = new ContactPoint2D[points.Length];
			for (int i = 0; i < points.Length; i++) {
				contacts[i].point = points[i];
			}
		}
	}

	public class Camera : Behaviour {
		public Color backgroundColor;
	}

	public class AudioSource : Behaviour {
		public float pitch = 1f;
		public float volume = 1f;

		public bool isPlaying { get; private set; }

		public void Play() {
			// Here isPlaying stays true until Stop, even with no clip set; in Unity it turns false
			// when the clip ends, or stays false when there is none.
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public class Sprite : Object {
	}

	public class Texture : Object {
	}

	public class TextAsset : Object {
		public TextAsset(string text) {
			this.text = text;
		}

		public string text { get; private set; }
	}
}
