/*
 * Controls a friendly character that walks a loop of waypoints on the NavMesh, stands idle or
 * hangs from a rope, and turns it into a ragdoll when it dies. Start counts it in
 * gameManager.GoodMan, switches the ragdoll off and picks the mode; walking goes through
 * WaitCoroutine into the UpdateRoute loop. Each frame Update checks for death by falling, sinking
 * or tilting and calls HitCharacterByRocket, which explosions also reach by message. A win state
 * stops movement and starts the dance animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GoodMan : MonoBehaviour
{
    [Header("Anim")]
    [SerializeField] private RuntimeAnimatorController idleAnimatorController; 
    [SerializeField] private RuntimeAnimatorController walkAnimatorController;
    [SerializeField] private RuntimeAnimatorController danceAnimatorController;
    
    [Header("Movement")]
    [SerializeField] private bool dontMove;
    [SerializeField] private GameObject waypointsContainer;
    
    [Header("Weapon")]
    [SerializeField] private GameObject rifle;

    [Header("Rope")]
    [SerializeField] private bool onTheRope;
    [SerializeField] private RopeConnectPoint ropeConnectPoint;
    [SerializeField] private GameObject endOfTheRope;

    [SerializeField] private GameObject leftHand;
    [SerializeField] private GameObject rightHand;
    [SerializeField] private GameObject body;

    /// <summary>
    /// On death deadMatSkin takes deadMat's material.
    /// </summary>
    public SkinnedMeshRenderer deadMatSkin;
    public SkinnedMeshRenderer deadMat;
    
    /// <summary>
    /// Filled from the direct children of waypointsContainer in hierarchy order; UpdateRoute
    /// removes unreachable entries at run time.
    /// </summary>
    private List<Transform> waypointsList = new List<Transform>();
    private string pathStatus = "";
    private float distance;
    private float extraRotationSpeed = 2.0f;
    NavMeshAgent navAgent = null;
    Animator animator = null;

    private bool isAlive = true;
    private bool isDance = false;
    private int currentWaypoint = 0;
    
    private GameManager gameManager = null;

    private float startPositionY;
    
    private void Start()
    {
        startPositionY = transform.position.y;
        
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        // Limb bodies start kinematic with their colliders off while the Animator drives the rig.
        RagDollControl(false);
        
        UpdateWaypoints();

        navAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        
        // Each living character adds one here; HitCharacterByRocket and the fall-out check in
        // Update take it away.
        gameManager.GoodMan++;
        gameManager.good = true;

        // prGood is shown only when MainLevel + 1 equals 5, that is MainLevel 4.
        if (gameManager.gameObject.GetComponent<MainValues>().MainLevel + 1 == 5)
        {
            gameManager.gameObject.GetComponent<UIManager>().prGood.SetActive(true);
        }
        else
        {
            gameManager.gameObject.GetComponent<UIManager>().prGood.SetActive(false);
        }

        

        // Rope mode takes priority over dontMove, and InitRopeMan sets dontMove itself.
        if (onTheRope)
        {
            InitRopeMan();
            return;
        }
        
        if (!dontMove)
        {
            StartCoroutine(WaitCoroutine());
            return;
        }
        else
        {
            // Idle mode: a free Rigidbody with angular drag 9 lets the character be knocked over
            // while resisting spin.
            animator.runtimeAnimatorController = idleAnimatorController;
            gameObject.AddComponent<Rigidbody>();
            gameObject.GetComponent<Rigidbody>().angularDrag = 9f;
            gameObject.GetComponent<BoxCollider>().enabled = true;
        }
    }

    private IEnumerator WaitCoroutine()
    {
        // The body is kinematic while the agent moves the character; Update makes it dynamic once
        // dontMove is set.
        gameObject.AddComponent<Rigidbody>().isKinematic = true;
        gameObject.GetComponent<BoxCollider>().enabled = true;
        yield return new WaitForEndOfFrame();
        animator.runtimeAnimatorController = walkAnimatorController;
        StartCoroutine(UpdateRoute());
    }
    
    private void Update()
    {
        if (!dontMove && isAlive)
        {
            extraRotation();
        }
        else if (isAlive && !isDance)
        {
            // Any other living character is forced back to idle each frame unless it is dancing.
            animator.runtimeAnimatorController = idleAnimatorController;
        }
        
        // Below y -30 the object is removed, and a character still alive is taken off the count
        // first.
        if (transform.position.y <= -30f)
        {
            if (isAlive)
            {
                gameManager.GoodMan--;
            }
            Destroy(gameObject);
        }

        // Example: a character that started at y 1.0 counts as hit at y 0.9 or lower.
        if (startPositionY - transform.position.y >= 0.1f)
        {
            HitCharacterByRocket();
        }

        // Rope characters dangle, so only free characters are killed by tilting.
        if (!onTheRope)
        {
            // WrapAngle maps 0..360 euler angles into -180..180: 340 becomes -20 and survives,
            // while 330 becomes -30 and kills.
            if(WrapAngle(transform.rotation.eulerAngles.x) >= 25f
               || WrapAngle(transform.rotation.eulerAngles.x) <= -25f)
            {
                HitCharacterByRocket();
            }

            if (WrapAngle(transform.rotation.eulerAngles.z) >= 25f
                || WrapAngle(transform.rotation.eulerAngles.z) <= -25f)
            {
                HitCharacterByRocket();
            }
        }
        
        // Once movement stops (idle start, end of route or win), the agent is switched off and the
        // body made dynamic so it reacts to forces.
        if (dontMove && navAgent.enabled)
        {
            navAgent.enabled = false;
            GetComponent<Rigidbody>().isKinematic = false;
        }
        
        // Setting dontMove also ends UpdateRoute's loop and triggers the agent shutdown above on
        // the next frame.
        if (gameManager.GameState == GameState.Win && !isDance)
        {
            isDance = true;
            dontMove = true;
            animator.runtimeAnimatorController = danceAnimatorController;
        }
    }

    /// <summary>
    /// Started on gameManager, so noImage is still hidden after 2 seconds even if this character is
    /// destroyed in the meantime.
    /// </summary>
    private IEnumerator NoImageShow()
    {
        gameManager.gameObject.GetComponent<UIManager>().noImage.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        gameManager.gameObject.GetComponent<UIManager>().noImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts a rope character straight into ragdoll and pins the chosen limb to the rope end's
    /// Rigidbody. HitCharacterByRocket destroys the joint on the same limb, so ropeConnectPoint
    /// must not change in between.
    /// </summary>
    private void InitRopeMan()
    {
        dontMove = true;
        RagDollControl(true);
        
        switch (ropeConnectPoint)
        {
            case RopeConnectPoint.LeftHand:
                leftHand.AddComponent<FixedJoint>().connectedBody = endOfTheRope.GetComponent<Rigidbody>();
                break;
            case RopeConnectPoint.RightHand:
                rightHand.AddComponent<FixedJoint>().connectedBody = endOfTheRope.GetComponent<Rigidbody>();
                break;
            case RopeConnectPoint.Body:
                body.AddComponent<FixedJoint>().connectedBody = endOfTheRope.GetComponent<Rigidbody>();
                break;
        }
        
        endOfTheRope.GetComponent<EndOfRope>().SetConnectedObject(gameObject);
    }
    

    /// <summary>
    /// Enables the agent after one physics step, then loops until death, stop or too few waypoints.
    /// The inner loop plans a path to the current waypoint and checks it a physics step later; an
    /// incomplete path drops that waypoint, and coming within 0.7 units advances the index. With
    /// three waypoints, index 2 advances to 3 and wraps to 0, so the route loops.
    /// </summary>
    private IEnumerator UpdateRoute()
    {
        yield return new WaitForFixedUpdate();
        navAgent.enabled = true;
        
        
        // With no waypoints the agent is enabled but never given a destination.
        if (waypointsContainer.transform.childCount == 0) yield break;
        NavMeshPath path = new NavMeshPath();
        while (isAlive && !dontMove)
        {
            while (path.status != NavMeshPathStatus.PathComplete && navAgent.isOnNavMesh)
            {
                navAgent.CalculatePath(waypointsList[currentWaypoint].position, path);
                yield return new WaitForFixedUpdate();

                distance = Vector3.Distance(transform.position, waypointsList[currentWaypoint].position);
                if (path.status != NavMeshPathStatus.PathComplete)
                {
                    // An unreachable waypoint is removed from the list, and the next one slides
                    // into the slot it freed.
                    waypointsList.Remove(waypointsList[currentWaypoint]);
                }

                // The waypoint was either reached or dropped: the index moves on and the agent
                // halts until the next destination is set.
                if (distance <= 0.7f || path.status != NavMeshPathStatus.PathComplete)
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

                    path.ClearCorners();
                    if (navAgent) navAgent.isStopped = true;
                }
                
                pathStatus = path.status.ToString();

                // One waypoint or none left ends the route for good, and dontMove then lets Update
                // switch the agent off.
                if (waypointsList.Count == 1 || waypointsList.Count == 0)
                {
                    if (navAgent) navAgent.isStopped = true;
                    dontMove = true;
                    yield break;
                }
            }
            
            // Catches a death that happened while the inner loop was waiting.
            if (!isAlive && navAgent.enabled)
            {
                if (navAgent) navAgent.isStopped = true;
                dontMove = true;
                yield break;
            }

            if (!navAgent.enabled) yield break;
            if (navAgent) navAgent.isStopped = false;
            
            // The agent heads to the current waypoint, and the path is cleared one physics step
            // later before the next pass.
            navAgent.destination = waypointsList[currentWaypoint].position;
            yield return new WaitForFixedUpdate();
            path.ClearCorners();
         
        }
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Reached from Update's death checks and by SendMessage from exploding barrels; isAlive makes
    /// every later call return at once.
    /// </summary>
    public void HitCharacterByRocket()
    {
        if (!isAlive) return;
        
        
        gameManager.StartCoroutine(NoImageShow());
        
        gameManager.GoodMan--;
        isAlive = false;
        deadMatSkin.material = deadMat.material;

        GameObject.Find("Main Camera").GetComponent<CameraShake>().shakeDuration = 2f;
        
        
        // A free character freezes its animation and becomes a ragdoll. Its rifle is dropped as a
        // loose body under the env container, and the BoxCollider is turned off so only limb
        // colliders remain.
        if (!onTheRope)
        {
            navAgent.enabled = false;
            animator.speed = 0f;
            if (rifle != null)
            {
                rifle.GetComponent<MeshCollider>().enabled = true;
                rifle.GetComponent<Rigidbody>().isKinematic = false;
                rifle.GetComponent<Rigidbody>().useGravity = true;
                rifle.transform.parent = gameManager.GetEnvContainer.transform;
            }
            RagDollControl(true);
            GetComponent<BoxCollider>().enabled = false;
            return;
        }
        
        // A rope character is already a ragdoll, so removing the joint drops it from the rope.
        switch (ropeConnectPoint)
        {
            case RopeConnectPoint.LeftHand:
                Destroy(leftHand.GetComponent<FixedJoint>());
                break;
            case RopeConnectPoint.RightHand:
                Destroy(rightHand.GetComponent<FixedJoint>());
                break;
            case RopeConnectPoint.Body:
                Destroy(body.GetComponent<FixedJoint>());
                break;
        }
    }

    /// <summary>
    /// Example: at speed 2 and 60 frames per second, each frame closes about 3.3% of the remaining
    /// turn. A zero vector is skipped because LookRotation has no direction to use.
    /// </summary>
    private void extraRotation()
    {
        Vector3 targetVector = navAgent.steeringTarget - transform.position;
        if (targetVector != Vector3.zero)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(targetVector),
                                                        extraRotationSpeed * Time.deltaTime);
        }
    }

    private void UpdateWaypoints()
    {
        waypointsList.Clear();
        if (waypointsContainer == null) return;
        foreach (Transform waypoint in waypointsContainer.transform)
        {
            waypointsList.Add(waypoint);
        }
    }
    
    /// <summary>
    /// false hands the whole hierarchy to the Animator; true hands it to physics and removes the
    /// root's Rigidbody, so only the limb bodies simulate.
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
            if (GetComponent<Rigidbody>())
                Destroy(GetComponent<Rigidbody>());
        }
    }
    
    /// <summary>
    /// Visits every descendant depth-first. Turning the ragdoll on disables the Animator, which
    /// would otherwise keep posing the bones.
    /// </summary>
    private void SelectAllChildren(Transform _transform, bool state)
    {
        foreach (Transform child in _transform)
        {
            RagdollInObjectState(child, state);

            if (child.childCount != 0)
            {
                SelectAllChildren(child, state);
            }
        }
        if(state) gameObject.GetComponent<Animator>().enabled = false;
    }
    
    /// <summary>
    /// On true, limbs get gravity and dynamics with a 1.0 depenetration cap, plus one
    /// ChildColliders given this root, and their colliders are enabled. On false, bodies become
    /// kinematic and those colliders are disabled.
    /// </summary>
    private void RagdollInObjectState(Transform _transform, bool state)
    {
        if (state)
        {
            if (_transform.GetComponent<Rigidbody>())
            {
                
                _transform.GetComponent<Rigidbody>().maxDepenetrationVelocity = 1.0f;
                _transform.GetComponent<Rigidbody>().useGravity = true;
                _transform.GetComponent<Rigidbody>().isKinematic = false;
                if (!_transform.GetComponent<ChildColliders>())
                {
                    _transform.gameObject.AddComponent<ChildColliders>().SetParent(gameObject);;
                }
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
    
    /// <summary>
    /// eulerAngles lie in 0..360, so values above 180 fold down: 350 gives -10, 180 stays 180, and
    /// 360 gives 0.
    /// </summary>
    private static float WrapAngle (float angle)
    {
        angle %= 360;
        if (angle > 180)
            return angle - 360;

        return angle;
    }
}
