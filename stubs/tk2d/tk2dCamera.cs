// Stand-in for 2D Toolkit's tk2dCamera (its settings and its screen camera) and
// tk2dSpriteCollectionData (named by src/tk2dRuntime's interface; nothing is called on it).
using System;
using UnityEngine;

/// <summary>The camera settings the game reads and sets.</summary>
[Serializable]
public class tk2dCameraSettings
{
	/// <summary>Screen pixels per world unit: the camera shows Screen.height / this units from bottom to top.</summary>
	public float orthographicPixelsPerMeter = 100f;
	/// <summary>The viewport rectangle.</summary>
	public Rect rect = new Rect(0, 0, 1, 1);
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	tk2dCameraSettings m_settings = new tk2dCameraSettings();

	public tk2dCameraSettings CameraSettings { get { return m_settings; } }

	/// <summary>The camera on this object, its half height matched to the settings' pixels per meter.</summary>
	public Camera ScreenCamera
	{
		get
		{
			Camera camera = GetComponent<Camera>();
			if (camera == null)
				camera = gameObject.AddComponent<Camera>();
			MatchSize(camera);
			return camera;
		}
	}

	void LateUpdate()
	{
		// Keeps the camera's size in step with the settings the game changes while zooming.
		MatchSize(GetComponent<Camera>());
	}

	void MatchSize(Camera camera)
	{
		if (camera != null && m_settings.orthographicPixelsPerMeter > 0f)
			camera.orthographicSize = Screen.height / 2f / m_settings.orthographicPixelsPerMeter;
	}
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
