/*
 * Flies an enemy around a loop of waypoints in the horizontal plane by moving and turning its
 * parent object. When hit, the whole parent drops as one rigid body. Start registers the enemy on
 * its floor in GameManager, makes the limb bodies kinematic with their colliders off, enables the
 * hit collider object and starts the fly animation at a random point. JetPackColliders passes hits
 * into HitCharacterByRocket, which counts the enemy off once, freezes the animation and hands the
 * parent to physics before telling its JetPack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class JetPackMan : MonoBehaviour
{
    [SerializeField] private bool isAlive = true;
    
    
    [Header("Floor param"), SerializeField] private int floor;
    
    [SerializeField] private bool dontMove;
    [SerializeField] private GameObject waypointsContainer;
    [Header("Movement"),SerializeField] private float speed = .1f;
    [SerializeField] private float speedRotation = 2f;
    /// <summary>
    /// The object holding the hit collider. It is active while flying and switched off on death.
    /// </summary>
    [SerializeField] private GameObject collider; 
    
    [SerializeField] private GameObject jetPack;
    
    private List<Transform> waypointsList = new List<Transform>();
    
    private int currentWaypoint;
    private bool fly;
    private float lifeTime;
    
    private GameManager gameManager;

    void Start()
    {
        isAlive = true;
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        UpdateWaypoints();
        RagDollControl(false);
        // RagDollControl(false) has already made the limbs kinematic. Leg bodies are skipped here
        // because legs is false, so they keep that kinematic state.
        DisableRB(transform);
        
        if (floor != 0)
            gameManager.BadmanPlus(floor);
        else
            gameManager.BadmanPlus(0);
        
        collider.SetActive(true);

        // A random normalized start time between 0 and 1 keeps several jetpack enemies from
        // playing the loop in step.
        GetComponent<Animator>().Play("JetPack Fly Animation", 0, UnityEngine.Random.Range(0.0f, 1.0f));
    }
    
    

    void Update()
    {
        if (!dontMove && isAlive)
        {
            Movement();
           
        }
    }

    /// <summary>
    /// Moves the parent, not this object, so the jetpack and rider travel together. Height is
    /// ignored: distance and direction are measured on the XZ plane, so a waypoint above or below
    /// still counts as reached within 0.1 units.
    /// </summary>
    private void Movement()
    {
        var flatPosition=new Vector3(transform.position.x, 0 ,transform.position.z);
        var flatWaypoint = new Vector3(waypointsList[currentWaypoint].transform.position.x,0,waypointsList[currentWaypoint].transform.position.z);
        
        if (Vector3.Distance(flatPosition, flatWaypoint) > .1f)
        {

            var newDir = flatWaypoint- flatPosition;
            // Turns toward the waypoint by at most speedRotation radians per second. With 2 at 60
            // fps that is about 0.033 rad, or 1.9 degrees, a frame.
            var tarDir =Vector3.RotateTowards(transform.parent.transform.forward,
                newDir, Time.deltaTime * speedRotation , 0);

            transform.parent.transform.rotation =Quaternion.LookRotation(tarDir);
            // Keeps only the yaw from the RotateTowards result and forces a fixed 10-degree pitch
            // with no roll.
            transform.parent.transform.eulerAngles = new Vector3(10,transform.parent.transform.eulerAngles.y,0) ;


            // At the default speed of 0.1 and 60 fps, this moves about 0.0017 units a frame.
            transform.parent.transform.position += newDir.normalized * speed * Time.deltaTime;

        }
        else
        {
            // On arrival only the index advances, wrapping to 0. Movement toward the next waypoint
            // starts next frame.
            currentWaypoint++;
            if (currentWaypoint >= waypointsList.Count)
                currentWaypoint = 0;
        }
    }
    
    /// <summary>
    /// The isAlive guard counts the enemy off the floor only once, however many colliders report
    /// the hit.
    /// </summary>
    public void HitCharacterByRocket()
    {
        if (!isAlive)
            return;
        
        isAlive = false;
        
        if (floor != 0)
            gameManager.BadManMinus(floor);
        else
            gameManager.BadManMinus(0);
        
        
        
        GetComponent<Animator>().enabled = false;
        
        fly = true;
        
        collider.SetActive(false);
          
        // With legs set, every Rigidbody under the parent, leg ones included, becomes kinematic
        // and capsule colliders are switched off. This must come before the next line; in the
        // other order it would make the parent's own Rigidbody kinematic again.
        DisableRB(transform.parent.transform, true);
        
        // The parent then falls as a single body with its BoxCollider.
        transform.parent.GetComponent<Rigidbody>().isKinematic = false;
        transform.parent.GetComponent<BoxCollider>().enabled = true;
        lifeTime = Time.time+2f;
        transform.parent.GetComponent<JetPack>().Hit();
    }

    /// <summary>
    /// Visits item and every descendant. Without legs, bodies whose names contain "Leg" are left as
    /// they are. With legs, every body is made kinematic and its CapsuleCollider, if it has one, is
    /// disabled.
    /// </summary>
    private void DisableRB(Transform item, bool legs=false)
    {
        if (item.GetComponent<Rigidbody>())
        {
            if (!item.transform.name.Contains("Leg"))
                item.GetComponent<Rigidbody>().isKinematic = true;

            
            if (legs)
            {
                if(item.GetComponent<CapsuleCollider>())
                    item.GetComponent<CapsuleCollider>().enabled = false;
                item.GetComponent<Rigidbody>().isKinematic = true;
            }
        }
        
            foreach (Transform c in item)
            {
                if (c.GetComponent<Rigidbody>())
                {
                    if (!c.transform.name.Contains("Leg"))
                        c.GetComponent<Rigidbody>().isKinematic = true;
                    
                    if (legs)
                    {
                        if(c.GetComponent<CapsuleCollider>())
                            c.GetComponent<CapsuleCollider>().enabled = false;
                        c.GetComponent<Rigidbody>().isKinematic = true;
                    }

                }

                if (c.childCount > 0)
                    DisableRB(c, legs);

                
            }
        
    }
    

    
    private void UpdateWaypoints()
    { 
        waypointsList.Clear();

        if (waypointsContainer == null)
            return;

        foreach (Transform point in waypointsContainer.transform)
            waypointsList.Add(point);
    }
    
    /// <summary>
    /// Maps 0–360 into (-180, 180], so 350 gives -10.
    /// </summary>
    private static float WrapAngle(float angle)
    {
        angle %= 360;
        if (angle > 180)
            return angle - 360;
  
        return angle;
    }
  
    /// <summary>
    /// Maps a negative angle to its positive equivalent: -30 and -390 both give 330. Non-negative
    /// values come back unchanged, even above 360.
    /// </summary>
    private static float UnwrapAngle(float angle)
    {
        if (angle >= 0)
            return angle;
  
        angle = -angle % 360;
  
        return 360 - angle;
    }
    
    /// <summary>
    /// false makes every descendant limb kinematic with its colliders off. true makes the limbs
    /// physical, disables the Animator and removes this object's Rigidbody.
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
        // An object named exactly "Collider" keeps its components as they are, though
        // SelectAllChildren still visits its children.
        if (_transform.name == "Collider")
            return;

        if (state)
        {
            if (_transform.GetComponent<Rigidbody>())
            {
                _transform.GetComponent<Rigidbody>().maxDepenetrationVelocity = 1f;
                _transform.GetComponent<Rigidbody>().useGravity = true;
                _transform.GetComponent<Rigidbody>().isKinematic = false;

                // Adds at most one ChildColliders per limb, pointing back at this object.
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
}
