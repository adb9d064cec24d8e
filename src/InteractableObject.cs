using UnityEngine;

/// <summary>
/// Marks an item that the crosshair tints for while it is held.
/// </summary>
public class InteractableObject : MonoBehaviour
{
}
