/*
 * Drives a NavMeshAgent character around a loop of waypoints taken from a container's children,
 * and can switch it to physics or ragdoll. Start decides whether the character stays put,
 * reparents it and, if it moves, launches UpdateRoute. That coroutine repeatedly plans a path to
 * the current waypoint, drops waypoints it cannot reach and sets the agent's destination. Each
 * frame, Update matches animation speed and facing to the agent, and removes the object once it
 * falls to y = -30. HitCharacterByRocket ends movement, and RagDollControl flips rigidbodies and
 * colliders on every descendant.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class RobotW : MonoBehaviour
{
    /// <summary>
    /// Parent whose direct children are the route waypoints. UpdateWaypoints replaces it when the
    /// scene has a PromoWaypoints object.
    /// </summary>
    [SerializeField] private GameObject waypointsContainer;
    [SerializeField] private RuntimeAnimatorController idleAnimatorController;
    [SerializeField] private RuntimeAnimatorController walkAnimatorController;
    /// <summary>
    /// True keeps the character idle. Start overwrites the Inspector value, and UpdateRoute sets it
    /// when the route cannot continue.
    /// </summary>
    [SerializeField] private bool dontMove = false;
    [SerializeField] private float animSpeedCorrection = 0;
    /// <summary>
    /// Distance to the current waypoint at the last route check; it is serialized, so it shows in
    /// the Inspector.
    /// </summary>
    [SerializeField] private float distance;

    private string pathStatus = "";
    /// <summary>
    /// Working copy of the route; UpdateRoute removes unreachable entries from it.
    /// </summary>
    private List<Transform> waypointsList = new List<Transform>();
    private NavMeshAgent navAgent;
    private Animator animator;
    /// <summary>
    /// Index into waypointsList; it wraps to 0 after the last entry.
    /// </summary>
    private int currentWaypoint = 0;
    private float extraRotationSpeed = 2f;
    private bool isAlive = true;
    private GameManager gameManager;
    private float startPositionY;


    void Start()
    {
        // Requires an object named GameManager with a GameManager component in the scene.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        // A "Big is moving" toggle, when present, decides dontMove; otherwise the value last
        // stored on the GameManager is used.
        if (GameObject.Find("Big is moving"))
        {
            dontMove = GameObject.Find("Big is moving").GetComponent<Toggle>().isOn;
        }
        else
        {
            dontMove = gameManager.SpawnDontMove;
        }

        startPositionY = transform.position.y;
        transform.parent = gameManager.GetEnvContainer.transform;
        UpdateWaypoints();
        navAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();

        if (!dontMove)
        {
            // A moving character is kinematic, so the agent places it rather than physics;
            // HitCharacterByRocket reverses this.
            GetComponent<Rigidbody>().isKinematic = true;
            animator.runtimeAnimatorController = walkAnimatorController;
            StartCoroutine(UpdateRoute());
        }
        else
        {
            animator.runtimeAnimatorController = idleAnimatorController;
        }

        // Writes the decision back, so the next character spawned without the toggle takes the
        // same value.
        gameManager.SpawnDontMove = dontMove;
    }

    void Update()
    {
        if (!dontMove && isAlive)
        {
            // Example: a desired speed of 1.5 plus a correction of 0.2 plays the walk animation at
            // 1.7 times speed.
            animator.speed = navAgent.desiredVelocity.magnitude + animSpeedCorrection;
            extraRotation();
        }
        else if (isAlive)
        {
            // Also reached when UpdateRoute gives up, so a stranded character switches to the idle
            // controller.
            animator.runtimeAnimatorController = idleAnimatorController;
        }

        if (transform.position.y <= -30)
        {
            Destroy(gameObject);
        }
    }

    IEnumerator UpdateRoute()
    {
        // Waits one physics step before enabling the agent and reading the route.
        yield return new WaitForFixedUpdate();

        navAgent.enabled = true;

        UpdateWaypoints();

        if (waypointsContainer.transform.childCount == 0)
        {
            yield break;
        }

        //Fix for RobotW righ profile
        NavMeshPath path = new NavMeshPath();

        // Outer loop: find a reachable waypoint, then send the agent to it, until the character
        // dies or stops moving.
        while (isAlive && !dontMove)
        {
            // Each attempt plans a path to the current waypoint and waits a physics step before
            // judging the result.
            while (path.status != NavMeshPathStatus.PathComplete)
            {
                navAgent.CalculatePath(waypointsList[currentWaypoint].position, path);
                yield return new WaitForFixedUpdate();
                distance = Vector3.Distance(transform.position, waypointsList[currentWaypoint].position);

                if (path.status != NavMeshPathStatus.PathComplete)
                {
                    // Removal shifts later waypoints down one slot, so currentWaypoint already
                    // names the next one.
                    waypointsList.Remove(waypointsList[currentWaypoint]);
                }

                // Advances when the waypoint was unreachable or the character is within 0.7 units
                // of it. Example with three waypoints: reaching index 2 makes it 3, which wraps to
                // 0. Removing an unreachable index 2 leaves two entries, and the index wraps to 0
                // the same way.
                if (path.status != NavMeshPathStatus.PathComplete || distance <= 0.7f)
                {
                    // A removed waypoint's slot already holds the next one.
                    if (path.status == NavMeshPathStatus.PathComplete)
                    {
                        currentWaypoint++;
                    }

                    if (currentWaypoint >= waypointsList.Count)
                    {
                        currentWaypoint = 0;
                    }

                    // Discards the computed corners and halts the agent until a destination is set
                    // again.
                    path.ClearCorners();

                    if (navAgent)
                    {
                        navAgent.isStopped = true;
                    }
                }

                pathStatus = path.status.ToString();

                // With fewer than two waypoints no loop is left, so the character stops for good,
                // and Update then swaps in the idle controller.
                if (waypointsList.Count == 1 || waypointsList.Count == 0)
                {
                    if (navAgent)
                    {
                        navAgent.isStopped = true;
                    }

                    dontMove = true;
                    yield break;
                }
            }

            if (!isAlive && navAgent.enabled)
            {
                if (navAgent)
                {
                    navAgent.isStopped = true;
                }

                dontMove = true;
                yield break;
            }

            if (navAgent)
            {
                // HitCharacterByRocket disables the agent, which ends the route here.
                if (!navAgent.enabled)
                {
                    yield break;
                }

                navAgent.isStopped = false;
            }

            // After this step the outer loop plans to the same index again, so arrival is detected
            // by the 0.7-unit check.
            navAgent.destination = waypointsList[currentWaypoint].position;
            yield return new WaitForFixedUpdate();
            path.ClearCorners();
        }

        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Only the first hit has an effect. Disabling the agent ends UpdateRoute, and turning off
    /// kinematic lets physics move the body.
    /// </summary>
    public void HitCharacterByRocket()
    {
        if (!isAlive)
        {
            return;
        }

        isAlive = false;
        navAgent.enabled = false;
        GetComponent<Rigidbody>().isKinematic = false;
    }

    private void extraRotation()
    {
        if (!isAlive)
        {
            return;
        }

        // Turns toward the agent's next path corner faster than the agent alone. The slerp factor
        // of 2 × deltaTime is about 0.033 of the remaining angle per frame at 60 fps.
        var navTargetDir = navAgent.steeringTarget - transform.position;

        // Skips a zero-length direction, which LookRotation cannot turn into a facing.
        if (navTargetDir != Vector3.zero)
        {
            transform.rotation = Quaternion.Slerp(
                transform.rotation,
                Quaternion.LookRotation(navTargetDir),
                extraRotationSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// A "PromoWaypoints" object, when the scene has one, replaces the serialized container; the
    /// list is then filled from the container.
    /// </summary>
    private void UpdateWaypoints()
    {
        if (GameObject.Find("PromoWaypoints"))
        {
            waypointsContainer = GameObject.Find("PromoWaypoints");
        }

        //Fix for right-left profile transition
        waypointsList.Clear();

        if (waypointsContainer == null)
        {
            return;
        }

        // Only direct children are added, and their hierarchy order becomes the walking order.
        foreach (Transform wayPoint in waypointsContainer.transform)
        {
            waypointsList.Add(wayPoint);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
    }


    ////////////////////////////////////////////////////////////////
    // Ragdoll


    public void RagDollControl(bool _ragDollState)
    {
        // True turns the descendants into physics-driven ragdoll parts; false makes them kinematic
        // and turns their colliders off.
        if (_ragDollState == false)
            SelectAllChildren(transform, false);
        if (_ragDollState == true)
            SelectAllChildren(transform, true);

    }

    private void SelectAllChildren(Transform _transform, bool state)
    {
        // Visits every descendant depth first; RagdollInObjectState is never applied to the root
        // object itself.
        foreach (Transform _trans in _transform)
        {
            RagdollInObjectState(_trans, state);

            // Recursion does not depend on tag, so children under an Arrow-tagged object are still
            // switched.
            if (_trans.childCount != 0)
            {
                SelectAllChildren(_trans, state);
            }
        }

        // When enabling, the root Animator is turned off so it stops posing the bones; this
        // repeats at each recursion level, always on the root.
        if (state)
            gameObject.GetComponent<Animator>().enabled = false;
        else
            return;

    }

    private void RagdollInObjectState(Transform _transform, bool state)
    {
        // Objects tagged Arrow keep their physics settings unchanged.
        if (_transform.tag == "Arrow")
        {
            return;
        }

        if (state)
        {
            if (_transform.GetComponent<Rigidbody>())
            {
                // Limits to 1 unit per second how fast overlapping colliders push apart when the
                // ragdoll starts.
                _transform.GetComponent<Rigidbody>().maxDepenetrationVelocity = 1;
                _transform.GetComponent<Rigidbody>().useGravity = true;
                _transform.GetComponent<Rigidbody>().isKinematic = false;
            }
            if (_transform.GetComponent<CapsuleCollider>())
            {
                _transform.GetComponent<CapsuleCollider>().enabled = true;
            }
            if (_transform.GetComponent<BoxCollider>())
            {
                _transform.GetComponent<BoxCollider>().enabled = true;
            }
            if (_transform.GetComponent<SphereCollider>())
            {
                _transform.GetComponent<SphereCollider>().enabled = true;
            }
        }

        if (!state)
        {
            // Kinematic parts without gravity no longer react to physics.
            if (_transform.GetComponent<Rigidbody>())
            {
                _transform.GetComponent<Rigidbody>().useGravity = false;
                _transform.GetComponent<Rigidbody>().isKinematic = true;
            }
            if (_transform.GetComponent<CapsuleCollider>())
            {
                _transform.GetComponent<CapsuleCollider>().enabled = false;
            }
            if (_transform.GetComponent<BoxCollider>())
            {
                _transform.GetComponent<BoxCollider>().enabled = false;
            }
            if (_transform.GetComponent<SphereCollider>())
            {
                _transform.GetComponent<SphereCollider>().enabled = false;
            }
        }
    }
}
