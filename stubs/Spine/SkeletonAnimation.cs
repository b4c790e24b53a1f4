// Stands in for the Spine runtime's Unity components (spine-unity): SkeletonAnimation, which builds its
// skeleton from the placeholder data named after its object and advances its animation state each
// frame, BoneFollower, and the mesh-generation types the game's interfaces name.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public string initialSkinName;
		public float timeScale = 1f;
		string m_dataName, m_animationName;
		Skeleton m_skeleton;
		AnimationState m_state;

		public Skeleton skeleton { get { Initialize(false); return m_skeleton; } }
		public AnimationState state { get { Initialize(false); return m_state; } }

		/// <summary>Plays this animation on track 0 once; kept for the next Initialize.</summary>
		public string AnimationName
		{
			get { return m_animationName; }
			set
			{
				m_animationName = value;
				if (m_state != null)
					m_state.SetAnimation(0, value, false);
			}
		}

		void Awake() { Initialize(false); }

		void Update()
		{
			if (m_state != null)
				m_state.Update(Time.deltaTime * timeScale);
		}

		/// <summary>Builds the skeleton (skin initialSkinName) and a new animation state from the data named
		/// after this object when first built (a prefab copy's name without "(Clone)").</summary>
		public void Initialize(bool overwrite)
		{
			if (m_state != null && !overwrite)
				return;
			if (m_dataName == null)
				m_dataName = name.Replace("(Clone)", "");
			SkeletonData data = SkeletonData.Load(m_dataName);
			m_skeleton = new Skeleton(data);
			if (!string.IsNullOrEmpty(initialSkinName))
				m_skeleton.SetSkin(initialSkinName);
			m_state = new AnimationState(data);
			if (!string.IsNullOrEmpty(m_animationName))
				m_state.SetAnimation(0, m_animationName, false);
		}
	}

	/// <summary>Keeps this object on a bone of the skeleton, at its own depth.</summary>
	public class BoneFollower : MonoBehaviour
	{
		public SkeletonAnimation skeletonRenderer;
		public string boneName;

		void LateUpdate()
		{
			Bone bone = skeletonRenderer ? skeletonRenderer.skeleton.FindBone(boneName) : null;
			if (bone == null)
				return;
			Vector3 p = skeletonRenderer.transform.TransformPoint(new Vector3(bone.x, bone.y, 0f));
			transform.position = new Vector3(p.x, p.y, transform.position.z);
		}
	}
}

namespace Spine.Unity.MeshGeneration
{
	// Named by the game's mesh generator interfaces; nothing is called on them.
	public struct SubmeshInstruction { }
	public class SubmeshedMeshInstruction { }
	public struct MeshAndMaterials { }
}
