/*
 * Drives an enemy that either stands idle or walks a loop of waypoints on a NavMesh, and becomes a
 * ragdoll when hit by a rocket. Start decides whether it moves, from a scene toggle or the
 * GameManager's shared flag, adds it to the GameManager's count and, when it moves, starts the
 * UpdateRoute coroutine. That coroutine computes a path to each waypoint in turn, drops
 * unreachable ones and stops the character once one or no waypoint is left. Meanwhile Update
 * matches the animation speed to the agent and turns the body toward its steering target. A rocket
 * hit or a fall below y = -30 takes the character off the count, and the isAlive check makes that
 * happen at most once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BadManBig : MonoBehaviour
{
    [SerializeField]
    private GameObject waypointsContainer;
    [SerializeField]
    private RuntimeAnimatorController idleAnimatorController;
    [SerializeField]
    private RuntimeAnimatorController walkAnimatorController;
    [SerializeField]
    private bool dontMove;
    [SerializeField]
    private float animSpeedCorrection;
    [SerializeField]
    private float distance;
    [SerializeField]
    private GameObject rifle;

    /// <summary>
    /// Children of waypointsContainer in hierarchy order. Entries are removed when no complete path
    /// reaches them, so the list can shrink while the character walks.
    /// </summary>
    List<Transform> waypointsList = new List<Transform>();
    private NavMeshAgent navAgent;
    Animator animator;
    /// <summary>
    /// Index into waypointsList of the current target. It wraps back to 0 whenever it reaches the
    /// list's length.
    /// </summary>
    private int currentWaypoint;
    private string pathStatus = "";
    private float extraRotationSpeed = 2f;
    /// <summary>
    /// Cleared only by HitCharacterByRocket, and it gates movement, rotation and the count
    /// decrement.
    /// </summary>
    private bool isAlive = true;
    private GameManager gameManager;
    private float startPositionY;
    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        // When the scene has an object named "Big is moving", its Toggle state becomes dontMove.
        // Otherwise the value last stored in gameManager.SpawnDontMove is used.
        if (GameObject.Find("Big is moving"))
            dontMove = GameObject.Find("Big is moving").GetComponent<UnityEngine.UI.Toggle>().isOn;
        else
            dontMove = gameManager.SpawnDontMove;

        startPositionY = transform.position.y;
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        transform.parent = gameManager.GetEnvContainer.transform;
        // Starts with every child body kinematic and its colliders off, so the Animator drives the
        // bones.
        RagDollControl(false);
        UpdateWaypoints();
        navAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        // Added to the count here, and taken off again in HitCharacterByRocket or when falling out
        // of the level.
        gameManager.BadmanPlus();
        if (!dontMove)
        {
            animator.runtimeAnimatorController = walkAnimatorController;
            StartCoroutine(UpdateRoute());
        }
        else animator.runtimeAnimatorController = idleAnimatorController;
            

        // Stores the choice so that a later spawn which finds no toggle starts the same way.
        gameManager.SpawnDontMove = dontMove;
    }

    // Update is called once per frame
    void Update()
    {
        
        if (!dontMove && isAlive)
        {
            // Kept kinematic every frame while walking, so the body is moved by the agent and not
            // by physics forces.
            GetComponent<Rigidbody>().isKinematic = true;
            // For example, a desired speed of 1.5 with a correction of 0.5 plays the walk
            // animation at speed 2.
            animator.speed = navAgent.desiredVelocity.magnitude + animSpeedCorrection;
            extraRotation();
        }
        else
        {
            // Also reached after UpdateRoute sets dontMove on running out of waypoints, which
            // swaps a walker to idle. After death the controller is left as it is.
            if(isAlive)
                animator.runtimeAnimatorController = idleAnimatorController;
        }

        if (transform.position.y <= -30f)
        {
            // A hit character was already taken off the count, so only a living one is taken off
            // here.
            if (isAlive)
                gameManager.BadManMinus();
            Destroy(gameObject);
        }
    }

    System.Collections.IEnumerator UpdateRoute()
    {
        // Waits one physics step, then enables the agent and rereads the waypoints.
        yield return new WaitForFixedUpdate();
        navAgent.enabled = true;
        UpdateWaypoints();

        if (waypointsContainer.transform.childCount == 0)
            yield break;

        var path = new NavMeshPath();

        while (isAlive && !dontMove)
        {
            // Retries once per physics step until a complete path to the current waypoint exists,
            // skipping waypoints that are unreachable or already reached.
            while (path.status != NavMeshPathStatus.PathComplete)
            {
                navAgent.CalculatePath(waypointsList[currentWaypoint].position, path);
                yield return new WaitForFixedUpdate();

                // A distance of 0.7 or less counts as arriving at the waypoint.
                distance = Vector3.Distance(transform.position, waypointsList[currentWaypoint].position);
                // Removal shifts every later item down, so the same index now points to the next
                // waypoint, and the index is not advanced below.
                if (path.status != NavMeshPathStatus.PathComplete)
                    waypointsList.Remove(waypointsList[currentWaypoint]);

                if (path.status != NavMeshPathStatus.PathComplete || distance <= 0.7f)
                {
                    // A removed waypoint's slot already holds the next one.
                    if (path.status == NavMeshPathStatus.PathComplete)
                        currentWaypoint++;
                    // With [A, B, C] and the index at 2, an unreachable C leaves [A, B]; 2 is not
                    // below the count of 2, so the index wraps to 0.
                    if (currentWaypoint >= waypointsList.Count)
                        currentWaypoint = 0;
                    path.ClearCorners();
                    if (navAgent)
                        navAgent.isStopped = true;
                }
                pathStatus = path.status.ToString();

                // Fewer than two waypoints leaves nothing to loop over. Setting dontMove lets
                // Update switch to idle.
                if (waypointsList.Count == 1 || waypointsList.Count == 0)
                {
                    if (navAgent)
                        navAgent.isStopped = true;
                    dontMove = true;
                    yield break;
                }
            }

            // isAlive can change during the yields above.
            if(!isAlive)
            {
                if(navAgent.enabled)
                {
                    if (navAgent)
                        navAgent.isStopped = true;
                    dontMove = true;
                    yield break;
                }
            }

            // HitCharacterByRocket disables the agent, which ends the coroutine here.
            if (!navAgent.enabled)
                yield break;

            if (navAgent)
                navAgent.isStopped = false;

            // The destination is set only after a complete path was found to this waypoint.
            navAgent.destination = waypointsList[currentWaypoint].position;

            yield return new WaitForFixedUpdate();

            path.ClearCorners();
        }

        yield return new WaitForFixedUpdate();
    }

    public void HitCharacterByRocket()
    {
        // Repeated hits return here, so the count is lowered only once.
        if (!isAlive)
            return;

        gameManager.BadManMinus();

        isAlive = false;
        // Disabling the agent also makes UpdateRoute exit at its navAgent.enabled check.
        navAgent.enabled = false;
        // Freezes the current pose until RagDollControl disables the Animator.
        animator.speed = 0;
        // The rifle is detached into the environment and gets its own collider and gravity, so it
        // falls separately from the body.
        if(rifle != null)
        {
            rifle.GetComponent<MeshCollider>().enabled = true;
            rifle.GetComponent<Rigidbody>().isKinematic = false;
            rifle.GetComponent<Rigidbody>().useGravity = true;
            rifle.transform.parent = gameManager.GetEnvContainer.transform;
        }

        // The root body stays kinematic; only the child bones are handed to physics.
        GetComponent<Rigidbody>().isKinematic = true;

        RagDollControl(true);
        // RagDollControl touches only the children, so the root's BoxCollider is switched off
        // here.
        GetComponent<BoxCollider>().enabled = false;
    }

    void extraRotation()
    {
        if (!isAlive)
            return;
        Vector3 direction = navAgent.steeringTarget - transform.position;
        if (direction != Vector3.zero)
        {
            // At 60 frames per second, 2 × 0.0167 ≈ 0.033, so each frame closes about 3% of the
            // remaining turn. The zero check keeps LookRotation from getting an empty direction.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), extraRotationSpeed * Time.deltaTime);
        }
    }

    

    void UpdateWaypoints()
    {
        // When "PromoWaypoints" is absent, the serialized container is read instead.
        if(GameObject.Find("PromoWaypoints"))
            waypointsContainer = GameObject.Find("PromoWaypoints");
        // The list is rebuilt from scratch, so waypoints that were removed on an earlier route
        // come back when this runs again.
        waypointsList.Clear();
        if (waypointsContainer == null)
            return;

        // Only direct children are taken, in hierarchy order.
        foreach (Transform child in waypointsContainer.transform)
        {
            waypointsList.Add(child);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        
    }


    /// <summary>
    /// true hands every descendant to physics; false makes them kinematic and collider-less again.
    /// </summary>
    public void RagDollControl(bool _ragDollState)
    {
        if (!_ragDollState)
        {
            SelectAllChildren(transform, false);

        }
        if (_ragDollState)
        {
            SelectAllChildren(transform, true);

        }
    }

    void SelectAllChildren(Transform _transform, bool state)
    {
        // Walks the hierarchy depth-first, applying the state to each descendant but not to the
        // root itself.
        foreach (Transform child in _transform)
        {
            RagdollInObjectState(child, state);

            if (child.childCount != 0)
            {
                SelectAllChildren(child, state);
            }
        }

        // When switching to ragdoll, the root Animator is turned off so it no longer poses the
        // bones.
        if (state)
            gameObject.GetComponent<Animator>().enabled = false;
    }
    void RagdollInObjectState(Transform _transform, bool state)
    {
        // An object tagged "Arrow" keeps its own physics settings, but its children are still
        // visited by SelectAllChildren.
        if (_transform.tag == "Arrow")
            return;

        if (state)
        {
            
            if (_transform.GetComponent<Rigidbody>())
            {
                // Caps how fast overlapping bones are pushed apart when they become dynamic.
                _transform.GetComponent<Rigidbody>().maxDepenetrationVelocity = 1f;
                _transform.GetComponent<Rigidbody>().useGravity = true;
                _transform.GetComponent<Rigidbody>().isKinematic = false;
            }

            if (_transform.GetComponent<CapsuleCollider>())
                _transform.GetComponent<CapsuleCollider>().enabled = true;

            if (_transform.GetComponent<BoxCollider>())
                _transform.GetComponent<BoxCollider>().enabled = true;

            if (_transform.GetComponent<SphereCollider>())
                _transform.GetComponent<SphereCollider>().enabled = true;
        }

        if (!state)
        {
            // Back to kinematic without gravity so the animation, not physics, places the bones.
            if (_transform.GetComponent<Rigidbody>())
            {
                _transform.GetComponent<Rigidbody>().useGravity = false;
                _transform.GetComponent<Rigidbody>().isKinematic = true;
            }

            if (_transform.GetComponent<CapsuleCollider>())
                _transform.GetComponent<CapsuleCollider>().enabled = false;

            if (_transform.GetComponent<BoxCollider>())
                _transform.GetComponent<BoxCollider>().enabled = false;

            if (_transform.GetComponent<SphereCollider>())
                _transform.GetComponent<SphereCollider>().enabled = false;
        }
    }
}
