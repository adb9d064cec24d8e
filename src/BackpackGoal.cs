/*
 * Tracks whether the backpack is inside this trigger zone by reporting entry and exit to
 * GameManager. It re-checks the win condition on entry, so the level ends when every goal is done
 * and the backpack arrives, in either order.
 */
using UnityEngine;

public class BackpackGoal : MonoBehaviour
{
    public Goal Goal;

    private GameManager gameManager;

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Backpack>())
        {
            gameManager.SetBackPackInGoal(true);
            gameManager.CheckWin();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<Backpack>())
        {
            gameManager.SetBackPackInGoal(false);
        }
    }

    private void OnDrawGizmos()
    {
        // gameManager is only set by Start, so outside play mode no color is chosen.
        if (gameManager != null)
        {
            if (gameManager.IsBackpackInGoal)
            {
                // backpack inside 
                Gizmos.color = Color.green;
            }
            else
            {
                Gizmos.color = Color.blue;
            }
        }
    }
}
