using UnityEngine;

/// <summary>
/// Asset for one of the HUD's dialogs.
/// </summary>
[CreateAssetMenu(fileName = "Dialog", menuName = "Dialogs/Dialog", order = 1)]
public class Dialog : ScriptableObject
{
}
