using UnityEngine;

/// <summary>
/// The screen that holds an inventory grid.
/// </summary>
public class InventoryScrollWindow : MonoBehaviour
{
}
