// Stand-in for UnityEngine: Renderer, MeshRenderer and Material (no drawing; colours are kept).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		internal readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			foreach (KeyValuePair<string, Color> pair in source.mColors)
				mColors[pair.Key] = pair.Value;
			mainTextureOffset = source.mainTextureOffset;
			renderQueue = source.renderQueue;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public int renderQueue { get; set; } = 2000;

		public void SetColor(string propertyName, Color value) { mColors[propertyName] = value; }
		public Color GetColor(string propertyName) { return mColors.ContainsKey(propertyName) ? mColors[propertyName] : Color.white; }

		// Stand-in only: the colours set, by property name.
		public IDictionary<string, Color> Colors { get { return mColors; } }

		internal override Object CloneAsset() { return new Material(this) { name = name + "(Clone)" }; }
	}

	public class Renderer : Component
	{
		[SerializeField] Material mMaterial;
		bool mOwnMaterial;

		public bool enabled = true;

		// Reading it makes this renderer's own copy of the shared material, as Unity does.
		public Material material
		{
			get
			{
				if (!mOwnMaterial)
					mMaterial = mMaterial == null ? new Material() : new Material(mMaterial);
				mOwnMaterial = true;
				return mMaterial;
			}
			set { mMaterial = value; mOwnMaterial = true; }
		}

		public Material sharedMaterial { get { return mMaterial; } set { mMaterial = value; mOwnMaterial = false; } }

		// A unit quad under this transform's position and scale.
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }
}
