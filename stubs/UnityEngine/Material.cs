// Stand-in for Unity's engine: Material, a bag of named shader properties. A new one has "_Color" (white) and
// "_MainTex"; setting a property adds it. Unity makes materials from a shader; here new Material() will do.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> properties;
		readonly Dictionary<string, Vector2> offsets;

		public Material()
		{
			properties = new Dictionary<string, object> { { "_Color", Color.white }, { "_MainTex", null } };
			offsets = new Dictionary<string, Vector2>();
		}

		public Material(Material source)
		{
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		/// <summary>
		/// Unlike Unity, which asks whether the material's shader declares the property, this
		/// checks only the material's own dictionary. So it is true for "_Color", "_MainTex" and
		/// any name set since, and false for every other name.
		/// </summary>
		public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName); }
		public Color GetColor(string propertyName) { return properties.TryGetValue(propertyName, out object v) && v is Color c ? c : default(Color); }
		public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
		public Texture GetTexture(string propertyName) { return properties.TryGetValue(propertyName, out object v) ? v as Texture : null; }
		public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { properties[propertyName] = matrix; }
		public Matrix4x4 GetMatrix(string propertyName) { return properties.TryGetValue(propertyName, out object v) && v is Matrix4x4 m ? m : default(Matrix4x4); }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : default(Vector2); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}
}
