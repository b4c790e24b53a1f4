using UnityEngine;

/// <summary>
/// Empty component used as a placeholder on editor map objects.
/// </summary>
public class MapObject : MonoBehaviour
{

	public MapObject()
	{

	}



	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
