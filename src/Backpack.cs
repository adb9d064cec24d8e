/*
 * Handles a goal object hitting the backpack. Unless the backpack itself is the object being
 * dragged, the controller's ForceRelease is called, GameManager counts the goal and checks for a
 * win, and the goal object is deactivated, so it is no longer active in the scene to be counted
 * again.
 */
using UnityEngine;

public class Backpack : MonoBehaviour
{
    // Start is called before the first frame update
    private PlayerController controller;
    private GameManager gameManager;
    void Start()
    {
        controller = FindObjectOfType<PlayerController>();
        gameManager = FindObjectOfType<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        DraggableGoal goal = collision.collider.GetComponent<DraggableGoal>();
        if (goal)
        {
            if (controller.CurrentDraggableObject == null || controller.CurrentDraggableObject.gameObject != gameObject)
            {
                controller.ForceRelease(null);
                gameManager.CompleteGoal(goal);
                goal.gameObject.SetActive(false);
            }
        }
    }
}
