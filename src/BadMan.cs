/*
 * Drives an enemy that walks a looped route of waypoints on a NavMesh, stands still, or hangs from
 * a rope, and turns it into a physics ragdoll when it is killed. Start registers it in
 * GameManager's count for its floor, makes every child body kinematic with its colliders off, and
 * picks one of the three modes. A walker starts UpdateRoute after one frame; UpdateRoute plans a
 * path to each child of the waypoint container and drops any that cannot be reached. Update treats
 * a drop of 0.1 below the start height, or a tilt past 25 degrees, as a kill, and destroys bodies
 * that fall below -30. HitCharacterByRocket, which ChildColliders also calls from the limbs, takes
 * the enemy off the count once, frees the rifle, and enables the ragdoll or releases the rope
 * joint. Two kills within 3 seconds share a bonus window kept in GameManager, and the second kill
 * shows its super image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BadMan : MonoBehaviour
{
    /// <summary>
    /// UpdateWaypoints rebuilds this from the direct children of waypointsContainer. UpdateRoute
    /// removes entries whose path cannot be completed, so the list can end up shorter than the
    /// container's child count.
    /// </summary>
    private List<Transform> waypointsList = new List<Transform>();
    private string pathStatus = "";
    
    /// <summary>
    /// Start passes this to GameManager's BadmanPlus, and death or a fall passes it to BadManMinus,
    /// so the two calls balance for the same floor.
    /// </summary>
    [Header("Floor param"), SerializeField] private int floor;
    
    [Header("Anim"), SerializeField] private RuntimeAnimatorController idleAnimatorController;
    [SerializeField] private RuntimeAnimatorController walkAnimatorController;
    
    [Header("Movement"),SerializeField] private bool dontMove;
    [SerializeField] private GameObject waypointsContainer;
    /// <summary>
    /// Added to the agent's desired speed to set the animator speed. A desired speed of 1.5 with a
    /// correction of 0.3 plays the walk at 1.8, and a stopped agent still plays at 0.3.
    /// </summary>
    [SerializeField] private float animSpeedCorrection;
    /// <summary>
    /// Slerp factor per second used by extraRotation. At 60 fps each frame closes about 3% of the
    /// remaining angle (2 × 1/60).
    /// </summary>
    private float extraRotationSpeed = 2f;
    [SerializeField] private bool isAlive = true;

    [Header("Weapon"),SerializeField] private GameObject rifle;
    
    [Header("Rope"),SerializeField] private bool onTheRope;
    [SerializeField] private RopeConnectPoint ropeConnectPoint;
    [SerializeField] private GameObject endOfTheRope;
    [SerializeField] private GameObject leftHand;
    [SerializeField] private GameObject rightHand;
    [SerializeField] private GameObject body;
    
    /// <summary>
    /// On death, deadMatSkin's material is replaced with deadMat's, so deadMat serves only as the
    /// source of that material.
    /// </summary>
    public SkinnedMeshRenderer deadMatSkin;
    public SkinnedMeshRenderer deadMat;
    
    private float distance;

    private NavMeshAgent navAgent;
    private Animator animator;

    /// <summary>
    /// Index in waypointsList of the current target. UpdateRoute wraps it to 0 whenever it reaches
    /// or passes the list's count.
    /// </summary>
    private int currentWaypoint;
    
    private GameManager gameManager;

    /// <summary>
    /// Recorded in Start. Update counts sinking 0.1 or more below this height as a kill.
    /// </summary>
    private float startPositionY;
    // The frame in which the shared bonus window last advanced.
    private static int superTimeFrame;
    
    private void Start()
    {
        startPositionY = transform.position.y;
        // The scene needs an object named GameManager with a GameManager component. Find returns
        // null otherwise, and this line throws.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        transform.parent = gameManager.GetEnvContainer.transform;
        
        

        // Every descendant body becomes kinematic with its colliders off, so physics leaves the
        // animated skeleton alone until a kill calls RagDollControl(true). The false path never
        // touches the Animator, so it can run before the animator is fetched.
        RagDollControl(false);
        UpdateWaypoints();

        navAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        
        // Both branches pass the value of floor, since floor is 0 in the else branch. The kill and
        // fall paths mirror this with BadManMinus.
        if (floor != 0)
            gameManager.BadmanPlus(floor);
        else
            gameManager.BadmanPlus(0);

        // A rope enemy skips both the route and the standing setup, because InitRopeMan makes it a
        // ragdoll straight away.
        if (onTheRope)
        {
            InitRopeMan();
            return;
        }
        
        if (!dontMove)
            StartCoroutine(WaitCoroutine());
        else
        {
            // A standing enemy gets a Rigidbody with high angular drag plus the root BoxCollider.
            // Because dontMove is set, Update later disables the NavMeshAgent and makes this
            // Rigidbody non-kinematic.
            animator.runtimeAnimatorController = idleAnimatorController;
            gameObject.AddComponent<Rigidbody>();
            gameObject.GetComponent<Rigidbody>().angularDrag = 9f;
            gameObject.GetComponent<BoxCollider>().enabled = true;
        }
    }
    
    private IEnumerator WaitCoroutine()
    {
        // The Rigidbody is kinematic so that only the NavMeshAgent moves a walker. Update makes it
        // non-kinematic once dontMove becomes true.
        gameObject.AddComponent<Rigidbody>().isKinematic = true;
        gameObject.GetComponent<BoxCollider>().enabled = true;
        yield return new WaitForEndOfFrame();
        
        animator.runtimeAnimatorController = walkAnimatorController;
        StartCoroutine(UpdateRoute());
    }

    /// <summary>
    /// Runs on the GameManager (see HitCharacterByRocket), so the image is still hidden after 3
    /// seconds even if this enemy has been destroyed in the meantime.
    /// </summary>
    private IEnumerator SuperImageShow()
    {
        gameManager.gameObject.GetComponent<UIManager>().superImage.gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        gameManager.gameObject.GetComponent<UIManager>().superImage.gameObject.SetActive(false);
    }
        
    private void Update()
    {
        // The bonus window is shared through GameManager, so only the first BadMan to update in a
        // frame adds that frame's deltaTime.
        if (gameManager.LastDead && superTimeFrame != Time.frameCount)
        {
            superTimeFrame = Time.frameCount;
            gameManager.SuperTime += Time.deltaTime;
        }
        
        // Closes the bonus window. Once more than 3 seconds pass without a second kill, the next
        // kill opens a new window instead of showing the super image.
        if (gameManager.SuperTime > 3)
        {
            gameManager.SuperTime = 0;
            gameManager.LastDead = false;
        }

        if (!dontMove && isAlive)
        {
            animator.speed = navAgent.desiredVelocity.magnitude + animSpeedCorrection;
            extraRotation();
        }
        else if(isAlive)
            animator.runtimeAnimatorController = idleAnimatorController;

        // A body falling below -30 is removed without the kill path; only a living one still takes
        // itself off the floor count, since HitCharacterByRocket has already taken off the dead.
        if (transform.position.y <= -30f && !onTheRope)
        {
            if (isAlive)
            {
                if (floor != 0)
                    gameManager.BadManMinus(floor);
                else
                    gameManager.BadManMinus(0);
            }
            Destroy(gameObject);
        }
        
       
        
        // Applies in every mode, rope enemies included. HitCharacterByRocket returns at once for a
        // dead enemy, so calling it every frame after death does nothing.
        if ((startPositionY - transform.position.y) >= 0.1f)
        {
            HitCharacterByRocket();
        }
        
        if (!onTheRope)
        {
            
            // WrapAngle maps euler angles from 0–360 into -180–180. A pitch of 335 becomes -25 and
            // counts as tipped over, just like 25.
            if(WrapAngle(transform.rotation.eulerAngles.x) >= 25 || WrapAngle(transform.rotation.eulerAngles.x) <= -25)
            {
                
                HitCharacterByRocket();
            }
        
            if(WrapAngle(transform.rotation.eulerAngles.z) >= 25 || WrapAngle(transform.rotation.eulerAngles.z) <= -25)
            {
                HitCharacterByRocket();
            }
        }
        
        
        // Runs once dontMove becomes true, whether it was set in the inspector or by UpdateRoute
        // when the route collapses. It hands the body from the agent over to physics.
        if (dontMove && navAgent.enabled)
        {
            navAgent.enabled = false;
            GetComponent<Rigidbody>().isKinematic = false;
        }
        
    }

    /// <summary>
    /// A rope enemy starts as a ragdoll hanging from a FixedJoint on the chosen hand or the body.
    /// With any other connect point no joint is made, but the rope end is still told about this
    /// object.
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
            default:
                break;
        }
        endOfTheRope.GetComponent<EndOfRope>().SetConnectedObject(gameObject);
    }
    
    /// <summary>
    /// Waits half a second, then drives the NavMeshAgent around waypointsList until the enemy dies
    /// or stops moving. Each physics step the inner loop plans a path to the current waypoint. An
    /// incomplete path removes that waypoint, and coming within 0.7 units moves on to the next.
    /// </summary>
    private IEnumerator UpdateRoute()
    {
        yield return new WaitForSeconds(0.5f);
        
        navAgent.enabled = true;
        UpdateWaypoints();
        
        
        // With no waypoints, the agent stays enabled but never gets a destination.
        if (waypointsContainer.transform.childCount == 0)
        {
            yield break;
        }
        NavMeshPath path = new NavMeshPath();

        
        while(isAlive && !dontMove)
        {
            // Exits once a complete path exists. It also exits at once if the agent is off the
            // NavMesh, and then the destination below is set without a checked path.
            while (path.status != NavMeshPathStatus.PathComplete && navAgent.isOnNavMesh)
            {
                navAgent.CalculatePath(waypointsList[currentWaypoint].position, path);
                
                yield return new WaitForFixedUpdate();

                distance = Vector3.Distance(transform.position, waypointsList[currentWaypoint].position);
                
                if (path.status != NavMeshPathStatus.PathComplete)
                {
                    
                    // Removes the unreachable waypoint for good. For example, with A, B, C at
                    // index 2 and C unreachable, the count drops to 2 and the check below wraps
                    // the index to 0.
                    waypointsList.Remove(waypointsList[currentWaypoint]);
                }
                
                
                
                // Entered when the waypoint was removed or is within 0.7 units. The agent stays
                // stopped until the next path is found.
                if (path.status != NavMeshPathStatus.PathComplete || distance <= 0.7f)
                {
                    // A removed waypoint's slot already holds the next one.
                    if (path.status == NavMeshPathStatus.PathComplete)
                        currentWaypoint++;
                    if (currentWaypoint >= waypointsList.Count)
                        currentWaypoint = 0;
                    
                    path.ClearCorners();

                    if (navAgent.enabled)
                        navAgent.isStopped = true;
                }
                
                pathStatus = path.status.ToString();
                // One waypoint or none leaves nothing to patrol between. The enemy becomes a
                // standing one, and Update turns the agent off.
                if (waypointsList.Count == 1 || waypointsList.Count == 0)
                {
                    if (navAgent.enabled)
                        navAgent.isStopped = true;
                    dontMove = true;
                    yield break;
                }
            }
            
            
            // Catches a death that happened during the inner loop's waits. If HitCharacterByRocket
            // has already disabled the agent, the next check ends the coroutine instead.
            if (!isAlive && navAgent.enabled)
            {
                if (navAgent)
                    navAgent.isStopped = true;
                
                dontMove = true;
                yield break;
            }
            

            
            if (!navAgent.enabled)
                yield break;

            if (navAgent)
                navAgent.isStopped = false;
            
            navAgent.destination = waypointsList[currentWaypoint].position;
            
            yield return new WaitForFixedUpdate();
            path.ClearCorners();
        }
        
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// The kill path for rockets, heavy environment hits, drops, tilting and limb hits forwarded by
    /// ChildColliders. The isAlive guard means repeated calls count the enemy only once.
    /// </summary>
    public void HitCharacterByRocket()
    {
        if (!isAlive)
            return;
        
        // A kill while the previous kill's window is open (LastDead set and at most 3 seconds
        // accumulated by Update) shows the super image and closes the window; any other kill opens
        // one. Kills 1.2 s apart show the image. Kills 3.5 s apart do not, because Update has
        // already reset LastDead.
        if (gameManager.SuperTime <= 3 && gameManager.LastDead)
        {
            gameManager.StartCoroutine(SuperImageShow());
            gameManager.SuperTime = 0;
            gameManager.LastDead = false;
        }
        else
            gameManager.LastDead = true;
        
        if (floor != 0)
            gameManager.BadManMinus(floor);
        else
            gameManager.BadManMinus(0);
        
        isAlive = false;
        deadMatSkin.material = deadMat.material;

        if (!onTheRope)
        {
            navAgent.enabled = false;
            animator.speed = 0;
            // The rifle is freed to fall with its own collider and physics. It is moved under the
            // environment container so it no longer follows the body.
            if (rifle != null)
            {
                rifle.GetComponent<BoxCollider>().enabled = true;
                rifle.GetComponent<Rigidbody>().isKinematic = false;
                rifle.GetComponent<Rigidbody>().useGravity = true;
                rifle.transform.parent = gameManager.GetEnvContainer.transform;
            }

            // The ragdoll limbs take over collisions, so the root BoxCollider is turned off.
            // RagDollControl has already removed the root Rigidbody.
            RagDollControl(true);
            GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            // A rope enemy is already a ragdoll from InitRopeMan. Destroying its joint lets it
            // drop off the rope.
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
                default:
                    break;
                     
            }
        }
    }
    
    private void extraRotation()
    {
        if (!isAlive)
            return;
            
        // Turns toward the agent's next path corner, on top of the agent's own rotation. The zero
        // check avoids calling LookRotation with a zero vector when the body stands on the corner.
        var rotDir = (navAgent.steeringTarget - transform.position);
        if (rotDir != Vector3.zero)
        {
            var rotation = Quaternion.LookRotation(rotDir);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, extraRotationSpeed * Time.deltaTime);
        }
    }
    
    private void UpdateWaypoints()
    { 
        waypointsList.Clear();

        if (waypointsContainer == null)
            return;

        // Only direct children are taken, in hierarchy order, and that order is the patrol order.
        foreach (Transform point in waypointsContainer.transform)
            waypointsList.Add(point);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "EnvElem")
        {
            // Dividing the impulse by the fixed step gives an average force. An impulse of 3 at a
            // 0.02 step gives 150 and kills; an impulse of 1.5 gives 75 and does not.
            if (((collision.impulse.magnitude/Time.fixedDeltaTime) >= 100f))
            {
                HitCharacterByRocket();
            }
        }
    }
    
    /// <summary>
    /// false makes every descendant limb kinematic with its colliders off. true makes the limbs
    /// physical, disables the Animator and removes the root Rigidbody, so only the limbs are
    /// simulated. The root's own colliders are not touched.
    /// </summary>
    public void RagDollControl(bool _ragDollState)
    {
        if (!_ragDollState)
            SelectAllChildren(transform, false);

        if (_ragDollState)
        {
            SelectAllChildren(transform, true);
            
            if ( GetComponent<Rigidbody>())
                Destroy(gameObject.GetComponent<Rigidbody>());
        }
    }
    
    /// <summary>
    /// Walks depth-first over all descendants, but not the root itself.
    /// </summary>
    private void SelectAllChildren(Transform _transform, bool state)
    {
        foreach (Transform item in _transform)
        {

            RagdollInObjectState(item, state);

            if (item.childCount != 0)
                SelectAllChildren(item, state);
        }

        if (state)
            gameObject.GetComponent<Animator>().enabled = false;
    }
    
    private void RagdollInObjectState(Transform _transform, bool state)
    {
        if (state)
        {
            if (_transform.GetComponent<Rigidbody>())
            {
                _transform.GetComponent<Rigidbody>().maxDepenetrationVelocity = 1f;
                _transform.GetComponent<Rigidbody>().useGravity = true;
                _transform.GetComponent<Rigidbody>().isKinematic = false;

                // Each physical limb gets exactly one ChildColliders pointing back at this root.
                // That is how a hit on a limb reaches HitCharacterByRocket.
                if(!_transform.GetComponent<ChildColliders>())
                    _transform.gameObject.AddComponent<ChildColliders>().SetParent(gameObject);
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

    /// <summary>
    /// For Unity's euler angles in 0–360, the result lies in (-180, 180]. 340 gives -20, and 180
    /// stays 180.
    /// </summary>
    private static float WrapAngle(float angle)
    {
        angle %= 360;
        if (angle > 180)
            return angle - 360;
 
        return angle;
    }
            
}
