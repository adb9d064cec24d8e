/*
 * Runs a NavMeshAgent pursuer as a state machine over IDLE, PATROL, ALERT, CHASE, LOST and FLOP,
 * and ends the game when it comes within killDistance of the chased target. Update dispatches to
 * one handler per state. Each handler runs its enter logic when currentState differs from
 * prevState, and changeState records every transition. FixedUpdate runs the sight check, which
 * sets agentDetected, canFlop and canReach for the handlers to read, then the kill check and the
 * flop cooldown. Waypoints come from the zone the player last entered: from that zone's whole
 * group at low chaos, or from the zone alone at high chaos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


/// <summary>
/// Zones patrolled together; GetZoneGroup returns the first group that lists a given zone.
/// </summary>
[System.Serializable]
public class ZoneGroup
{
    public List<ZoneTrigger> Zones = new List<ZoneTrigger>();
}

public class IAPatrol : MonoBehaviour
{
    public MamaEvents mamaEvents;
    public LayerMask agentMask;
    public Transform chaseAgent;
    public Transform eyePosition; 
    public enum State
    {
        INIT, IDLE, PATROL, ALERT, CHASE, LOST, FLOP
    }
    public float killDistance = 2.4f;
    public float flopDistance = 10f;
    public float flopCooldown = 6f;
    /// <summary>
    /// Throws are allowed from the start. ThrowFlop clears this flag and FlopCooldown sets it again
    /// after flopCooldown seconds.
    /// </summary>
    private bool isFlopActivated = true;

    private AiParamState currentStateParams;
    public AiParamState IdleParams;
    public AiParamState PatrolParams;
    public AiParamState AlertParams;
    public AiParamState ChaseParams;
    public AiParamState LostParams;
    public AiParamState FlopState;

    internal State currentState;
    /// <summary>
    /// A handler's enter block runs while prevState differs from currentState, and it calls
    /// changeState with its own state to make them equal. A later changeState to another state
    /// makes them differ again for that state's first frame.
    /// </summary>
    private State prevState;
    
    //fail safes
    private float startTimeIdle;
    private float startTimeAlert;
    private float startTimeFlop;
    private float startTimeLost;
    private bool agentDetected = false;
    private bool canFlop = false;
    private NavMeshPath navMeshPath;
    private bool canReach;
    private Waypoint nextPoint;
    public List<ZoneGroup> ZoneGroups = new List<ZoneGroup>();

    NavMeshAgent agent;
    GameManager gameManager;

    internal State AIState;

    public ZoneTrigger CurrentZone;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        agent = GetComponent<NavMeshAgent>();
        // With auto-braking off, the agent keeps full speed up to its waypoint; Patrol treats a
        // remaining distance under 0.5 as arrival.
        agent.autoBraking = false;
        navMeshPath = new NavMeshPath();
        // currentState still holds its default INIT, so changeState(IDLE) below leaves prevState
        // at INIT and Idle's enter block runs on the first Update.
        prevState = State.INIT;

        // Uses CurrentZone before any zone event has fired, so its inspector value picks the first
        // waypoint.
        nextPoint = GetNextWaypoint();

        agent.destination = nextPoint.transform.position;
        changeState(State.IDLE);
        changeStateParams(IdleParams);

        foreach (ZoneGroup pointGroup in ZoneGroups)
        {
            foreach (ZoneTrigger zone in pointGroup.Zones)
            {
                // Every zone in every group reports player entry, which moves the waypoint source
                // to that zone.
                zone.OnPlayerEnter.AddListener(OnZoneChanged);
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        #region  AI_DEBUG_INPUTS
        // Forced states go through the normal enter logic of their handler on the next Update.
        if(Input.GetKeyDown(KeyCode.E))
        {
            setAgentDetected(!agentDetected);
        }
        if(Input.GetKeyDown(KeyCode.F))
        {
            canFlop = true;
            isFlopActivated = true;
        }
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            changeState(State.PATROL);
        }
        if(Input.GetKeyDown(KeyCode.Alpha2))
        {
            changeState(State.CHASE);
        }
        #endregion

        // Only the current state's handler runs; a state change made inside a handler is acted on
        // in the next frame.
        switch(currentState)
        {
            case State.IDLE:
                Idle();
                break;
            case State.PATROL:
                Patrol();
                break;
            case State.ALERT:
                Alert();
                break;
            case State.CHASE:
                Chase();
                break;
            case State.LOST:
                Lost();
                break;
            case State.FLOP:
                Flop();
                break;
        }
    }

    private void FixedUpdate()
    {
        // The sight flags set here are read by the state handlers on the following Update calls.
        debugAI();
        CheckPlayer();
        GameOver();
        FlopCooldown();

    }

    void OnZoneChanged(ZoneTrigger zone)
    {
        CurrentZone = zone;
    }

    ZoneGroup GetZoneGroup(ZoneTrigger zone)
    {
        foreach (ZoneGroup pointGroup in ZoneGroups)
        {
            if (pointGroup.Zones.Contains(zone))
            {
                return pointGroup;
            }
        }
        return null;
    }

    Waypoint GetRandomPointInZone(ZoneTrigger zone)
    {
        // Picks uniformly and retries until the pick differs from the current nextPoint, so a zone
        // with two or more points never repeats the current target; a single-point zone returns
        // its point.
        int numPoints = zone.points.Length;

        int num = Random.Range(0, numPoints) ;
        if (numPoints == 1)
        {
            return zone.points[num];
        }
        if (zone.points[num] != nextPoint)
        {
            return zone.points[num];
        }
        return GetRandomPointInZone(zone);
    }

    Waypoint GetRandomPointInGroup(ZoneGroup group)
    {
        // Picks a zone uniformly and then a point in it, so points in small zones are favoured.
        // For example, with zones of 1 and 4 points, the lone point is chosen half the time.
        int numZones = group.Zones.Count;

        int num = Random.Range(0, numZones);

        ZoneTrigger zone = group.Zones[num];


        return GetRandomPointInZone(zone);
    }

    /// <summary>
    /// Code to execute during IdleState
    /// </summary>
    private void Idle()
    {
        // Entering Idle stops the agent and picks the next waypoint at once, so the wait below is
        // spent standing before walking to it.
        if (currentState != prevState)
        {
            //Management of OnEnter Logic:
            changeState(State.IDLE);
            changeStateParams(IdleParams);
            //Start params
            startTimeIdle = Time.time;
            agent.isStopped = true;
            //Change target
            nextPoint = GetNextWaypoint();

            agent.destination = nextPoint.transform.position;
        }
            //Current State logic
        if (startTimeIdle + currentStateParams.time <= Time.time)
        {
            // When the wait ends and CanPatrol allows it, the state moves to PATROL; otherwise the
            // wait restarts, so a single-point pool keeps the agent idling in repeated waits.
            CanPatrol();
            if(CanPatrol())
            {
                changeState(State.PATROL);
            }
            else
            {
                startTimeIdle = Time.time;
            }            
        }

        if(agentDetected)
        {
            // The agent is unstopped here, but Alert's enter block stops it again on the next
            // frame.
            agent.isStopped = false;
            changeState(State.ALERT);
        }
    }
    /// <summary>
    /// Code to execute during PatrollState
    /// </summary>
    private void Patrol()
    {
        
        if (prevState != currentState)
        {
            changeStateParams(PatrolParams);
            changeState(State.PATROL);
            // The destination was set in Idle's enter block; this only restores speed and
            // movement.
            agent.speed = currentStateParams.speed;
            agent.isStopped = false;
        }
        // Arrival is counted once the path is computed and under 0.5 remains; Idle then picks a
        // new waypoint.
        if (!agent.pathPending && agent.remainingDistance < 0.5f) //if we arrived to the goal,return to Idle
        {
            changeState(State.IDLE);
        }
        // If both conditions hold in one frame, ALERT wins because it is set last.
        if (agentDetected)
        {
            changeState(State.ALERT);
        }

    }
    /// <summary>
    /// Code to execute during AlertState
    /// </summary>
    private void Alert()
    {

        if (prevState != currentState)
        {
            changeStateParams(AlertParams);
            startTimeAlert = Time.time;
            // The agent stands still for AlertParams.time seconds before deciding.
            agent.isStopped = true;
            changeState(State.ALERT);
        }
        if (startTimeAlert + currentStateParams.time <= Time.time)//Wait for a while
        {
            // Only detection at the moment the wait ends decides between CHASE and PATROL.
            if(agentDetected)
            {
                changeState(State.CHASE);
            }
            else //if losing player return to Patrol
            {
                changeState(State.PATROL);
            }
            
        }


    }
    /// <summary>
    /// Code to execute during ChaseState
    /// </summary>
    private void Chase()
    {

        if (currentState != prevState)
        {
            changeStateParams(ChaseParams);
            agent.destination = chaseAgent.position;
            agent.speed = currentStateParams.speed;
            agent.isStopped = false;
            changeState(State.CHASE);
        }

        // Re-targeted every frame to follow the moving target.
        agent.destination = chaseAgent.position;
        // When the sight check found no complete NavMesh path, the state switches to FLOP, which
        // stops the agent and throws from range.
        if(!canReach)
        {
            changeState(State.FLOP);
        }

        // While the target is reachable and within flopDistance, the agent also throws during the
        // chase. The isFlopActivated gate limits this to one throw per flopCooldown seconds.
        if(canReach && canFlop && isFlopActivated)
        {
            ThrowFlop();
        }

        // Losing sight overrides the FLOP switch above, since the later changeState wins.
        if(!agentDetected)
        {
            changeState(State.LOST);
        }
        
    }
    /// <summary>
    /// Code to execute during LostState
    /// </summary>
    private void Lost()
    {

        if (currentState != prevState)
        {
            changeStateParams(LostParams);
            agent.speed = currentStateParams.speed;
            agent.isStopped = false;
            changeState(State.LOST);
            startTimeLost = Time.time;
            
        }


        
        // For LostParams.time seconds after losing sight, the destination keeps following the
        // target's live position; after that the agent heads to the last position set.
        if(startTimeLost + currentStateParams.time >= Time.time)
        {
            agent.destination = chaseAgent.position;
        }
        
        // Arriving within 1.5 of that destination sends the agent to ALERT, where it stands and
        // waits.
        if (!agent.pathPending && agent.remainingDistance < 1.5f) //if we arrived to the goal,return to Idle
        {
            changeState(State.ALERT);
            
        }

        // A fresh sighting set last wins over the ALERT switch above.
        if(agentDetected)
        {
            changeState(State.CHASE);
        }


    }
    /// <summary>
    /// Code to execute during FlopState
    /// </summary>
    private void Flop()
    {

        if (currentState != prevState)
        {
            changeState(State.FLOP);
            changeStateParams(FlopState);
            // The agent stands still and throws whenever allowed until a path opens (CHASE) or
            // sight is lost (LOST); LOST wins if both happen in one frame.
            agent.isStopped = true;
            
        }
        if (canFlop && isFlopActivated)
        {
            ThrowFlop();
        }
        if (canReach)
        {
            changeState(State.CHASE);
        }
        if(!agentDetected)
        {
            changeState(State.LOST);
        }
        
    }

    // This function checks whether you are in the view cone of the enemy or not. If so, (and if the ray between the enemy and the player isn't obstructed) it will be spotted 
    private void CheckPlayer()
    {
        Debug.DrawRay(transform.position, transform.forward, Color.blue);
        // Vector from the agent to the player
        Vector3 dirToPlayer = chaseAgent.position - eyePosition.position;

        // Check if the enemy is looking towards the player
        if(Vector3.Angle(dirToPlayer, eyePosition.forward) < currentStateParams.fieldOfView * 0.5f)
        {
            // Check if the ray from the agent to the player is obstructed by something or not
            RaycastHit hit;
            // fieldOfView is the full cone, so the half-angle test above passes within 30 degrees
            // either side for the default 60. The ray only hits agentMask layers within
            // sightDistance, and any other collider on those layers hit first counts as blocking
            // the view.
            if(Physics.Raycast(eyePosition.position, dirToPlayer.normalized, out hit, currentStateParams.sightDistance, agentMask))
            {
                Debug.DrawLine(eyePosition.position, hit.transform.position, Color.blue);
                // If the ray is obstructed by the wanted element (in this case player has the layer Player assigned) (see https://unity3d.com/es/learn/tutorials/topics/physics/layers)...
                if(hit.collider.gameObject == chaseAgent.gameObject)
                {
                    setAgentDetected(true);
                    // canFlop and canReach are only updated while the target is seen, so they keep
                    // their last values after sight is lost.
                    if (hit.distance <= flopDistance)
                    {
                        canFlop = true;
                    }
                    else
                    {
                        canFlop = false;
                    }

                    // Check if the path is valid
                    if (agent.CalculatePath(chaseAgent.position, navMeshPath) && navMeshPath.status == NavMeshPathStatus.PathComplete)
                    {
                        // Only a complete path counts as reachable; a partial path ending short of
                        // the target counts as unreachable.
                        canReach = true;
                    }
                    else
                    {
                        canReach = false;
                    }

                }
                else
                {
                    setAgentDetected(false);
                }
            }
            else
            {
                setAgentDetected(false);
            }
        }
       
        else
        {
            setAgentDetected(false);
        }
        
    }

    Waypoint GetNextWaypoint()
    {
        // Above 0.5 chaos the agent stays inside the player's current zone; otherwise it ranges
        // over that zone's whole group.
        if (gameManager.Chaos > 0.5f)
        {
            return GetRandomPointInZone(CurrentZone);
        }

        return GetRandomPointInGroup(GetZoneGroup(CurrentZone));
    }

    bool CanPatrol()
    {

        // Returns true while the agent is still more than 0.5 short of its destination, as after
        // Idle has just picked a new point.
        if (agent.remainingDistance > 0.5f)
        {
            return true;
        }

        // Otherwise patrolling needs at least two points to move between: across the group at low
        // chaos, or within the current zone at high chaos, matching the pools GetNextWaypoint
        // draws from.
        if (gameManager.Chaos < 0.5f)
        {
            int totalPoints = 0;
            foreach (ZoneTrigger zone in GetZoneGroup(CurrentZone).Zones)
            {
                totalPoints += zone.points.Length;
            }
            Debug.Log("No Caos ->" + totalPoints);
            if(totalPoints <= 1)
            {
                return false;
            }
            return true;
        }


        Debug.Log("CAOS ->" + CurrentZone.points.Length);
        if (CurrentZone.points.Length <= 1)
        {
            return false;
        }
        return true;
    }

    void GameOver()
    {
        // Checked every physics step regardless of state or sight, so coming within killDistance
        // ends the game even when the target is unseen.
        if(Vector3.Distance(this.transform.position, chaseAgent.position) <= killDistance)
        {
            mamaEvents.GameOver();
        }
    }

    void debugAI()
    {
        Vector3 alertRay = (chaseAgent.position - eyePosition.position).normalized;
        // Green shows the direction to the target, drawn flopDistance long; yellow shows the line
        // to the current destination.
        Debug.DrawRay(eyePosition.position, alertRay * flopDistance, Color.green);
        Debug.DrawRay(eyePosition.position, agent.destination - eyePosition.position, Color.yellow);
    }

    /// <summary>
    /// Enter Logic for the states
    /// </summary>
    /// <param name="newState">new state to enter</param>
    private void changeState(State newState)
    {
        prevState = currentState;
        currentState = newState;
        if (prevState != currentState)
        {
            Debug.Log("[AI] onEnter: [" + newState.ToString() + "] from [" + prevState.ToString() + "]");
        }
        else
        {
            Debug.Log("[AI] onStay: [" + currentState.ToString() + "]");
        }
    }

    private void setAgentDetected(bool detected)
    {
        // Only real changes are stored and logged.
        if (agentDetected != detected)
        {
            Debug.Log("[AI] Detected: " + detected);
            agentDetected =  detected;
        }
    }

    private void ThrowFlop()
    {
        // The cooldown flag is also checked here, so only one throw happens per cooldown even when
        // callers skip their own check.
        if (isFlopActivated)
        {
            Debug.Log("[AI] Thow FLOP");
            isFlopActivated = false;
            // The cooldown starts at throw time, not when the animation ends.
            startTimeFlop = Time.time;
            StartCoroutine(ThrowAnimation());
        }
    }

    private void FlopCooldown()
    {
        // Re-arms once flopCooldown seconds have passed since the throw; for example, a throw at
        // 10 s with the default 6 re-arms at 16 s.
        if(!isFlopActivated && startTimeFlop + flopCooldown <= Time.time)
        {
            isFlopActivated = true;
        }
    }
    private IEnumerator ThrowAnimation()
    {
        // Stops the agent until the shared static animation flag clears, then restores the current
        // state's speed and lets it walk again unless that state stands still.
        agent.isStopped = true;
        agent.speed = 0;

        mamaEvents.ThrowFlow();

        while(MamaEvents.isPlayingStatic)
        {
            yield return null;
        }
        agent.speed = currentStateParams.speed;
        agent.isStopped = currentState == State.IDLE || currentState == State.ALERT || currentState == State.FLOP;
    }

    private void changeStateParams(AiParamState newParamsState)
    {
        // Only swaps the active parameter set. agent.speed is applied separately by the PATROL,
        // CHASE and LOST enter blocks and after a throw.
        currentStateParams = newParamsState;
    }
}
