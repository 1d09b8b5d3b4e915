/*
 * Asset holding serialized references to a sprite, a shared mesh and shared materials, exposed
 * only through read-only getters.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Anima2D
{
	public class SpriteMesh : ScriptableObject
	{
		public const int api_version = 3;
		
		[SerializeField]
		[HideInInspector]
		int m_ApiVersion;
		
		/// <summary>
		/// FormerlySerializedAs lets assets saved under the old field name "sprite" still load into
		/// this field.
		/// </summary>
		[SerializeField][FormerlySerializedAs("sprite")]
		Sprite m_Sprite;

		[SerializeField]
		Mesh m_SharedMesh;

		[SerializeField]
		Material[] m_SharedMaterials;

		public Sprite sprite
		{
			get { return m_Sprite; }
		}

		public Mesh sharedMesh
		{
			get { return m_SharedMesh; }
		}

		public Material[] sharedMaterials
		{
			get { return m_SharedMaterials; }
		}
	}
}
