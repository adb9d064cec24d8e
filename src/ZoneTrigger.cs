/*
 * Trigger volume that raises OnPlayerEnter or OnPlayerExit, passing itself, when a collider
 * carrying PlayerController crosses it. It also holds the waypoints patrolled inside it.
 */
using UnityEngine;
using UnityEngine.Events;


public class PlayerZoneEvent : UnityEvent<ZoneTrigger> { }

public class ZoneTrigger : MonoBehaviour
{
    public PlayerZoneEvent OnPlayerEnter = new PlayerZoneEvent();
    public PlayerZoneEvent OnPlayerExit = new PlayerZoneEvent();

    /// <summary>
    /// Patrol logic picks from these by random index and counts them to decide whether patrolling
    /// is possible.
    /// </summary>
    public Waypoint[] points;

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<PlayerController>())
        {
            OnPlayerEnter.Invoke(this);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<PlayerController>())
        {
            OnPlayerExit.Invoke(this);
        }
    }
}
