/*
 * Tuning values for one AI state, read by IAPatrol: full view-cone angle, sight range, speed and
 * wait time.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AIState", menuName = "AI/AIState", order = 1)]
public class AiParamState : ScriptableObject
{
    public float fieldOfView = 60f;
    public float sightDistance = 5f;
    public float speed = 3.5f;
    public float time = 3f;
}
