using System.Collections;
using UnityEngine;

/// <summary>
/// The watcher's animation events: the flop throw and the game over.
/// </summary>
public class MamaEvents : MonoBehaviour
{
    /// <summary>
    /// True while a throw plays; IAPatrol waits on it.
    /// </summary>
    public static bool isPlayingStatic;

    public float ThrowTime = 0.5f;
    public float flopSpeed = 12f;
    public GameObject flopPrefab;
    public Transform hand;

    private bool isGameOver;

    public void ThrowFlow()
    {
        StartCoroutine(Throw());
    }

    IEnumerator Throw()
    {
        isPlayingStatic = true;
        yield return new WaitForSeconds(ThrowTime);
        // Launched from the hand at where the player stands when the throw ends.
        GameObject flop = Instantiate(flopPrefab, null);
        flop.transform.position = hand.position;
        flop.GetComponent<Rigidbody>().velocity = (GetComponent<IAPatrol>().chaseAgent.position - hand.position).normalized * flopSpeed;
        isPlayingStatic = false;
    }

    public void GameOver()
    {
        // Called every physics step while in reach, so the level restarts only once.
        if (!isGameOver)
        {
            isGameOver = true;
            Debug.Log("Game Over");
            FindObjectOfType<GameManager>().RestartLevel();
        }
    }
}
