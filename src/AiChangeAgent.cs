using UnityEngine;

/// <summary>
/// Moves this object to the next transform in agentPositions each time Q is pressed, wrapping back
/// to the first after the last.
/// </summary>
public class AiChangeAgent : MonoBehaviour
{
    public Transform[] agentPositions;
    int nextAgent;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Q))
        {
            changeAgent();
        }
    }

    void changeAgent()
    {
        // Pre-increments then wraps, so with 3 positions the index goes 1, 2, 0, 1; an empty array
        // would divide by zero.
        nextAgent = ++nextAgent % agentPositions.Length;
        this.transform.position = agentPositions[nextAgent].position;
    }
}
