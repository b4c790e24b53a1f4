using UnityEngine;

/// <summary>
/// One row of a list view: setLoad shows its data.
/// </summary>
public class ListObjectBase : MonoBehaviour
{
	public ListDataBase data;

	public virtual void setLoad()
	{
	}
}
