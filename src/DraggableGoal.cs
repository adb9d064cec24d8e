using UnityEngine;

/// <summary>
/// Item that completes a level goal; registers itself with the GameManager on Start.
/// </summary>
public class DraggableGoal : MonoBehaviour
{
    public Goal Goal;

    // Start is called before the first frame update
    void Start()
    {
        FindObjectOfType<GameManager>().RegisterGoal(this);
    }
}
