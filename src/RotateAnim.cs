using UnityEngine;

/// <summary>
/// Turns its transform continuously.
/// </summary>
public class RotateAnim : MonoBehaviour
{
    /// <summary>
    /// Degrees per second about each axis.
    /// </summary>
    public Vector3 rotationVector;

    // Update is called once per frame
    void Update()
    {
        transform.rotation = transform.rotation * Quaternion.Euler(rotationVector * Time.deltaTime);
    }
}
