/*
 * Data asset holding the description text a goal shows in the HUD list.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Goal", menuName = "Goals/Goal", order = 1)]
public class Goal : ScriptableObject
{
    public string Description;
}
