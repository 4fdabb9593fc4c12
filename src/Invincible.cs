/*
 * Drives a character that walks one leg of a waypoint route at a time, and a rocket hit sends it
 * on toward the next waypoint instead of killing it. Start keeps its child bodies kinematic, reads
 * its waypoints from a scene object named "InvincibleWaypoints" and, unless dontMove is set,
 * starts the UpdateRoute coroutine. That coroutine looks for a complete NavMesh path and drops
 * unreachable waypoints. It stops once the character is within 0.3 of its target or fewer than two
 * waypoints remain, and sets dontMove so Update shows the idle controller. HitCharacterByRocket
 * acts only while dontMove is set: it picks the next index and restarts the coroutine. The
 * GameManager's count is not touched.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Invincible : MonoBehaviour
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
    /// Children of the waypoint container. Unreachable entries are removed during a route.
    /// </summary>
    List<Transform> waypointsList = new List<Transform>();
    private NavMeshAgent navAgent;
    Animator animator;
    /// <summary>
    /// Index of the target waypoint. Arriving does not advance it; HitCharacterByRocket does.
    /// </summary>
    private int currentWaypoint;
    private string pathStatus = "";
    private float extraRotationSpeed = 2f;
    private bool isAlive = true;
    private GameManager gameManager;
    private float startPositionY;
    /// <summary>
    /// True until the first hit, which reuses the current index instead of advancing it.
    /// </summary>
    private bool firstMove = true;
    // Start is called before the first frame update
    void Start()
    {
        startPositionY = transform.position.y;
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        transform.parent = gameManager.GetEnvContainer.transform;
        RagDollControl(false);
        // If "InvincibleWaypoints" is missing, this call sets dontMove, so the check below picks
        // idle and no route starts.
        UpdateWaypoints();
        navAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();

        if (!dontMove)
        {
            animator.runtimeAnimatorController = walkAnimatorController;
            StartCoroutine(UpdateRoute());
        }
        else animator.runtimeAnimatorController = idleAnimatorController;
    }

    // Update is called once per frame
    void Update()
    {
        if (!dontMove && isAlive)
        {
            // Animation speed follows the agent's desired speed plus the correction.
            animator.speed = navAgent.desiredVelocity.magnitude + animSpeedCorrection;
            extraRotation();
        }
        else
        {
            // After UpdateRoute stops at a waypoint, this holds the idle controller until a hit
            // restarts walking.
            if (isAlive)
                animator.runtimeAnimatorController = idleAnimatorController;
        }

        if (transform.position.y <= -30f)
        {
            // It was never counted, so falling out of the level takes nothing off the count.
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
            // Retries once per physics step until a complete path to the current waypoint exists.
            while (path.status != NavMeshPathStatus.PathComplete)
            {
                navAgent.CalculatePath(waypointsList[currentWaypoint].position, path);
                yield return new WaitForFixedUpdate();

                distance = Vector3.Distance(transform.position, waypointsList[currentWaypoint].position);
                if (path.status != NavMeshPathStatus.PathComplete)
                    waypointsList.Remove(waypointsList[currentWaypoint]);

                // A distance of 0.3 or less counts as arrival. An incomplete path is handled
                // differently: that waypoint is dropped and the search retries.
                if (path.status != NavMeshPathStatus.PathComplete || distance <= 0.3f)
                {
                    // Arrival ends the leg: the agent stops and dontMove is set until the next
                    // hit.
                    if(distance <= 0.3f)
                    {
                        if (navAgent)
                            navAgent.isStopped = true;
                        dontMove = true;
                        yield break;
                    }
                    else
                    {
                        // The waypoint was removed, so its slot already holds the next one.
                        if (currentWaypoint >= waypointsList.Count)
                            currentWaypoint = 0;
                        path.ClearCorners();
                        if (navAgent)
                            navAgent.isStopped = true;
                    }
                    
                }
                pathStatus = path.status.ToString();

                // Fewer than two waypoints leaves nothing to walk to, so the character stops for
                // good.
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

            // Ends the coroutine if the agent was disabled.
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
        // Hits while walking are ignored, because dontMove is false then.
        if (dontMove)
        {
            dontMove = false;
            animator.runtimeAnimatorController = walkAnimatorController;
            // With three waypoints and the index at 2, any hit after the first gives 3, which
            // wraps to 0 below.
            if (firstMove)
                firstMove = false;
            else
                currentWaypoint++;

            if (currentWaypoint >= waypointsList.Count)
                currentWaypoint = 0;
            // A new coroutine is started for each leg, since the last one ended on arrival.
            StartCoroutine(UpdateRoute());
        }
    }

    void extraRotation()
    {
        if (!isAlive)
            return;

        Vector3 direction = navAgent.steeringTarget - transform.position;
        if (direction != Vector3.zero)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), extraRotationSpeed * Time.deltaTime);
        }
    }

    

    /// <summary>
    /// When "InvincibleWaypoints" exists, the list is rebuilt from its direct children. Otherwise
    /// the list and container are left as they were, and movement is switched off.
    /// </summary>
    void UpdateWaypoints()
    {
        if(GameObject.Find("InvincibleWaypoints"))
        {
            waypointsContainer = GameObject.Find("InvincibleWaypoints");
            waypointsList.Clear();
            if (waypointsContainer == null)
                return;

            foreach (Transform child in waypointsContainer.transform)
            {
                waypointsList.Add(child);
            }
        }
        else
            dontMove = true;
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
        // An object tagged "Arrow" keeps its settings, but its children are still visited by
        // SelectAllChildren.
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
            // Kinematic and without gravity, so the animation places the bones.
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
