/*
 * Holds serializable data for a tutorial panel: a title and a list of sub-textures, each with a
 * name, position, rotation, slice values and size, set in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TutorialDesc : MonoBehaviour
{
	[System.Serializable]
	public class SubTextureInfo
	{
		public string 							textureName;
		public Vector3 							texturePosition;
		
		public Vector3 textureRotate = Vector3.zero;
		public Vector4 sliceValue = Vector4.zero;

		public Vector2 textureSize = Vector2.zero;
	}
	
	public List<SubTextureInfo>	        subTextureNameList = new List<SubTextureInfo>();
	
	public string 						titile = string.Empty;
}
