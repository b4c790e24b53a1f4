// Stands in for the Spine runtime's skeleton (spine-csharp): skeleton data read from the placeholder
// files src/Resources/Spine/default.json and <model>.json, bones at fixed places, skins and colour.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Spine
{
	public class SkeletonData
	{
		static readonly Dictionary<string, SkeletonData> s_loaded = new Dictionary<string, SkeletonData>();
		internal readonly List<Bone> bones = new List<Bone>();
		readonly Dictionary<string, Animation> m_animations = new Dictionary<string, Animation>();

		public List<Skin> Skins { get; } = new List<Skin>();

		public Animation FindAnimation(string animationName)
		{
			Animation animation;
			m_animations.TryGetValue(animationName, out animation);
			return animation;
		}

		/// <summary>Spine/default.json with Spine/model.json, when there is one, added over it.</summary>
		internal static SkeletonData Load(string model)
		{
			SkeletonData data;
			if (s_loaded.TryGetValue(model, out data))
				return data;
			data = new SkeletonData();
			foreach (string file in new[] { "default", model }.Distinct())
			{
				TextAsset text = Resources.Load<TextAsset>("Spine/" + file);
				if (text != null)
					data.Read(text.text);
			}
			return s_loaded[model] = data;
		}

		void Read(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement root = doc.RootElement, e;
				if (root.TryGetProperty("bones", out e))
					foreach (JsonProperty b in e.EnumerateObject())
					{
						bones.RemoveAll(old => old.name == b.Name);
						bones.Add(new Bone(b.Name, b.Value[0].GetSingle(), b.Value[1].GetSingle()));
					}
				if (root.TryGetProperty("skins", out e))
					foreach (JsonElement s in e.EnumerateArray())
						if (!Skins.Exists(old => old.Name == s.GetString()))
							Skins.Add(new Skin(s.GetString()));
				if (root.TryGetProperty("animations", out e))
					foreach (JsonProperty a in e.EnumerateObject())
						m_animations[a.Name] = new Animation(a.Value);
			}
		}
	}

	/// <summary>A bone at a fixed place in the skeleton's space.</summary>
	public class Bone
	{
		internal readonly string name;
		internal readonly float x, y;
		internal Bone(string name, float x, float y) { this.name = name; this.x = x; this.y = y; }
	}

	public class Skin
	{
		public string Name { get; private set; }
		internal Skin(string name) { Name = name; }
	}

	public class Skeleton
	{
		public float a = 1f;
		public float R { get; set; } = 1f;
		public float G { get; set; } = 1f;
		public float B { get; set; } = 1f;
		public float A { get { return a; } set { a = value; } }
		public SkeletonData Data { get; private set; }
		public Skin Skin { get; private set; }

		internal Skeleton(SkeletonData data) { Data = data; }

		public Bone FindBone(string boneName) { return Data.bones.Find(b => b.name == boneName); }

		/// <summary>Any skin name is accepted: the data's skin of that name, else a new one.</summary>
		public void SetSkin(string skinName) { Skin = Data.Skins.Find(s => s.Name == skinName) ?? new Skin(skinName); }
	}

	// Types the game's Spine interfaces name; nothing is called on them.
	public class AtlasPage { }
	public abstract class Attachment { }
	public class BoundingBoxAttachment : Attachment { }
	public class MeshAttachment : Attachment { }
	public class RegionAttachment : Attachment { }
	public class WeightedMeshAttachment : Attachment { }
	public class ExposedList<T> { }
	public class Slot { }
}
