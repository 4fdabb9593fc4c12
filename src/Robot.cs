/*
 * Drives an enemy that idles or walks a loop of waypoints on a NavMesh, and becomes a ragdoll when
 * hit by a rocket. Start reads the moving flag from a "Big is moving" toggle or from
 * gameManager.SpawnDontMove and writes it back for later spawns. When the character moves, Start
 * also makes the root body kinematic and starts UpdateRoute, which begins after a 0.2 second
 * delay. UpdateRoute finds complete paths waypoint by waypoint, removes unreachable ones, advances
 * within 0.7 of a target and stops once one or no waypoint is left. Update matches animation speed
 * and rotation to the agent. HitCharacterByRocket disables the agent, which ends the coroutine,
 * and hands the body to physics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Robot : MonoBehaviour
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

    /// <summary>
    /// Children of the waypoint container. Unreachable entries are removed while walking.
    /// </summary>
    List<Transform> waypointsList = new List<Transform>();
    private NavMeshAgent navAgent;
    Animator animator;
    /// <summary>
    /// Index of the current target, wrapped to 0 when it reaches the list's length.
    /// </summary>
    private int currentWaypoint;
    private string pathStatus = "";
    private float extraRotationSpeed = 2f;
    private bool isAlive = true;
    private GameManager gameManager;
    private float startPositionY;
    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        // When the "Big is moving" object exists, its Toggle state becomes dontMove. Otherwise the
        // value last stored in gameManager.SpawnDontMove is used.
        if (GameObject.Find("Big is moving"))
            dontMove = GameObject.Find("Big is moving").GetComponent<UnityEngine.UI.Toggle>().isOn;
        else
            dontMove = gameManager.SpawnDontMove;

        startPositionY = transform.position.y;
        transform.parent = gameManager.GetEnvContainer.transform;
        // Leaves every child body kinematic with its colliders off, so the Animator drives the
        // bones.
        RagDollControl(false);
        RagDollControl(false);
        UpdateWaypoints();
        navAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        if (!dontMove)
        {
            // Made kinematic once here, so the agent rather than physics moves the body while it
            // walks.
            GetComponent<Rigidbody>().isKinematic = true;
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
            animator.speed = navAgent.desiredVelocity.magnitude + animSpeedCorrection;
            extraRotation();
        }
        else
        {
            // Reached after UpdateRoute sets dontMove on running out of waypoints, which swaps a
            // walker to idle.
            if (isAlive)
                animator.runtimeAnimatorController = idleAnimatorController;
        }
    }

    System.Collections.IEnumerator UpdateRoute()
    {
        // Waits 0.2 seconds of scaled time, then enables the agent and rereads the waypoints.
        yield return new WaitForSeconds(0.2f);
        navAgent.enabled = true;
        UpdateWaypoints();

        if (waypointsContainer.transform.childCount == 0)
            yield break;

        var path = new NavMeshPath();

        while (isAlive && !dontMove)
        {
            // Retries once per physics step until a complete path to the current waypoint exists.
            while (path.status != NavMeshPathStatus.PathComplete)
            {
                navAgent.CalculatePath(waypointsList[currentWaypoint].position, path);
                yield return new WaitForFixedUpdate();

                distance = Vector3.Distance(transform.position, waypointsList[currentWaypoint].position);
                if (path.status != NavMeshPathStatus.PathComplete)
                    waypointsList.Remove(waypointsList[currentWaypoint]);

                // A distance of 0.7 or less counts as arrival. With [A, B, C] and the index at 2,
                // reaching C gives 3, which wraps to 0.
                if (path.status != NavMeshPathStatus.PathComplete || distance <= 0.7f)
                {
                    // A removed waypoint's slot already holds the next one.
                    if (path.status == NavMeshPathStatus.PathComplete)
                        currentWaypoint++;
                    if (currentWaypoint >= waypointsList.Count)
                        currentWaypoint = 0;
                    path.ClearCorners();
                    if (navAgent)
                        navAgent.isStopped = true;
                }
                pathStatus = path.status.ToString();

                // Fewer than two waypoints leaves nothing to loop over. dontMove lets Update
                // switch to idle.
                if (waypointsList.Count == 1 || waypointsList.Count == 0)
                {
                    if (navAgent)
                        navAgent.isStopped = true;
                    dontMove = true;
                    yield break;
                }
            }

            if (!isAlive)
            {
                if (navAgent.enabled)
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

            // The destination is set only after a complete path to this waypoint was found.
            navAgent.destination = waypointsList[currentWaypoint].position;

            yield return new WaitForFixedUpdate();

            path.ClearCorners();
        }

        yield return new WaitForFixedUpdate();
    }

    public void HitCharacterByRocket()
    {
        // Repeated hits return here.
        if (!isAlive)
            return;

        isAlive = false;
        navAgent.enabled = false;
        // Sets the "isDead" parameter; RagDollControl(true) below then disables this Animator.
        animator.SetBool("isDead", true);
        // The root body becomes non-kinematic, so physics moves it along with the bones.
        GetComponent<Rigidbody>().isKinematic = false;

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
            // At 60 frames per second, about 3% of the remaining turn is closed each frame. The
            // zero check keeps LookRotation from getting an empty direction.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), extraRotationSpeed * Time.deltaTime);
        }
    }

    void UpdateWaypoints()
    {
        if (GameObject.Find("PromoWaypoints"))
            waypointsContainer = GameObject.Find("PromoWaypoints");
        // The list is rebuilt from the container's direct children, so waypoints removed on an
        // earlier route return.
        waypointsList.Clear();
        if (waypointsContainer == null)
            return;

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
        // root.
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
        // An object tagged "Arrow" keeps its settings, but its children are still visited.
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
