/*
 * Turns a hit into a delayed explosion that spreads to nearby objects. RocketHitBarrel is the
 * entry point and starts BarrelExplosionCoroutine once. The coroutine waits in proportion to the
 * distance from the blast that triggered it, then spawns the effect and sound, hides the mesh and
 * messages tagged colliders in range, other barrels included, so chains ripple outward. After a
 * physics step it queries the sphere again to free floor parts and push rigidbodies, then calls
 * MainValues.MeshBuilder.UpdateOnce three times. Start must run first, because it resolves the
 * AudioManager through the GameManager found by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Barrel : MonoBehaviour
{
    /// <summary>
    /// Radius used for both overlap queries, the force falloff and the editor gizmo.
    /// </summary>
    [Header("Barrel Params"), SerializeField] 
    private float explosionRadius = 1f;
    private float explosionForce = 500f;
    [SerializeField]
    private float upwardsModifier = 10f, timeFactor = 1f;
    [Header("Barrel boom")]
    [SerializeField] private GameObject explosionPrefab;
    [Header("Debug options"), SerializeField] 
    private bool showExplosionRadius = true;
    /// <summary>
    /// Set by RocketHitBarrel; a barrel left true in the inspector ignores every hit.
    /// </summary>
    [SerializeField]
    private bool isBarrelHit = false;
    
    private GameManager gameManager = null;
    
    private AudioManager audioManager;
    
    private void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        audioManager = gameManager.GetAudioManager;
        
    }

    private void Update()
    {
        
    }

    public void RocketHitBarrel(BarrelMessage barrelMessage)
    {
        // Neighbouring barrels send RocketHitBarrel back to this one, so the flag turns those
        // repeats into no-ops instead of restarting the explosion.
        if (isBarrelHit)
        {
            return;
        }
        isBarrelHit = true;
        StartCoroutine(BarrelExplosionCoroutine(barrelMessage));
    }

    private IEnumerator BarrelExplosionCoroutine(BarrelMessage barrelMessage)
    {
        // Example: a blast 3 units away with timeFactor 1 waits 3 seconds, while a hit at the
        // barrel's own position explodes at once.
        float delay = (barrelMessage.ExplosionPosition - transform.position).magnitude * timeFactor;
        
        yield return new WaitForSeconds(delay);
        
        Destroy(Instantiate(explosionPrefab, transform.position, Quaternion.identity), 2);
        // The integer overload excludes its upper bound, so this picks explosion_1 or explosion_2.
        audioManager.Play("explosion_" + Random.Range(1,3));
        // Only the renderer is hidden; the object stays alive so the coroutine can finish.
        GetComponent<MeshRenderer>().enabled = false;
        
        Collider[] objectsInRange = Physics.OverlapSphere(transform.position, explosionRadius);
        foreach (Collider target in objectsInRange)
        {
            if (target.transform.tag == "Сharacter")
            {
                target.SendMessage("HitCharacterByRocket", SendMessageOptions.DontRequireReceiver);
            }

            if (target.transform.tag == "NavGround")
            {
                target.SendMessage("CreateNewCube", SendMessageOptions.DontRequireReceiver);
            }

            if (target.transform.tag == "Barrel")
            {
                // The neighbour measures its delay from this barrel's position, so a chain
                // advances by barrel-to-barrel distance.
                target.SendMessage("RocketHitBarrel", new BarrelMessage(transform.position), SendMessageOptions.DontRequireReceiver);
            }
        }
        // One physics step lets the first pass's effects, such as cubes swapped by CreateNewCube,
        // settle before the sphere is queried again.
        yield return new WaitForFixedUpdate();

        objectsInRange = null;
        objectsInRange = Physics.OverlapSphere(transform.position, explosionRadius);

        foreach (Collider target in objectsInRange)
        {
            if (target.transform.tag == "FloorBrkParts")
            {
                target.SendMessage("HitByRocket", SendMessageOptions.DontRequireReceiver);
            }
        }

        // Runs after the floor parts are told to drop, because explosion force has no effect on
        // bodies that are still kinematic.
        foreach (Collider target in objectsInRange)
        {
            Rigidbody rb = target.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.AddExplosionForce(explosionForce, transform.position, explosionRadius, upwardsModifier);
            }
        }
        
        // The three calls land 0.1, 0.4 and 1.2 seconds after the force is applied.
        yield return new WaitForSeconds(0.1f);
        MainValues.MeshBuilder.UpdateOnce();
        yield return new WaitForSeconds(0.3f);
        MainValues.MeshBuilder.UpdateOnce();
        yield return new WaitForSeconds(0.8f);
        MainValues.MeshBuilder.UpdateOnce();
    }

    private void OnDrawGizmos()
    {
        if (showExplosionRadius)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, explosionRadius);
        }
    }
}

/// <summary>
/// Carries the position of the blast that triggered a barrel, so the receiver can compute its
/// delay.
/// </summary>
public class BarrelMessage
{
    private Vector3 explosionPosition = Vector3.zero;
    public Vector3 ExplosionPosition
    {
        get => explosionPosition;
        set => explosionPosition = value;
    }

    public BarrelMessage(Vector3 _explosionPosition)
    {
        explosionPosition = _explosionPosition;
    }
}
