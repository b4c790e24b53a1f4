// Stand-in for NGUI's UIPanel, UIRoot, UICamera and SpringPanel: components holding what the game
// sets; UICamera keeps the list of enabled UI cameras.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth;
	public int sortingOrder;
	/// <summary>The clip area: x, y its centre, z, w its width and height.</summary>
	public Vector4 baseClipRegion = Vector4.zero;
}

public class UIRoot : MonoBehaviour
{
}

public class SpringPanel : MonoBehaviour
{
}

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	/// <summary>Enabled UI cameras, in the order they were enabled.</summary>
	public static List<UICamera> list = new List<UICamera>();

	/// <summary>The camera of the UI camera enabled last.</summary>
	public static Camera currentCamera;

	public bool useKeyboard = true;
	public bool useMouse = true;
	public bool useController = true;
	public bool useTouch = true;

	/// <summary>The camera of the first enabled UI camera.</summary>
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera ui in list)
				if (ui != null)
					return ui.GetComponent<Camera>();
			return null;
		}
	}

	void OnEnable()
	{
		list.Add(this);
		currentCamera = GetComponent<Camera>();
	}

	void OnDisable()
	{
		list.Remove(this);
		if (currentCamera == GetComponent<Camera>())
			currentCamera = mainCamera;
	}
}
