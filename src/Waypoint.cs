using UnityEngine;

/// <summary>
/// Marker component; only its transform position is used as a patrol target.
/// </summary>
public class Waypoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
