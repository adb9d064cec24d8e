using UnityEngine;
using TMPro;

/// <summary>
/// One row of the HUD's goal list.
/// </summary>
public class GoalUI : MonoBehaviour
{
    public TextMeshProUGUI label;
    public Color completedColor = Color.green;

    public void SetCompleted()
    {
        label.color = completedColor;
    }
}
