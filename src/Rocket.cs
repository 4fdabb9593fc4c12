using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rocket : MonoBehaviour
{
    [Header("RocketParams")]
    [SerializeField] private GameObject boomPrefab; //Effect that appears when a bullet explodes
    [SerializeField] private float speed = 10f; //Bullet speed
    [SerializeField] private GameObject meshRocket; //Mesh model of the bullet (rotated to create a realistic rocket)
    [SerializeField] private bool rotationX; //Flag to enable rotation on the x axis of the model
    [SerializeField] private bool rotationY; //Flag to enable rotation on the y axis of the model
    [SerializeField] private bool rotationZ; //Flag to enable rotation on the z axis of the model
    [SerializeField] private bool randomPosition; //Flag to enable random rotation (when it is initialized it turns the x in a random direction)
    [SerializeField] private float explosionRadius = 20f; //The radius of the explosion of a bullet on a character
    [SerializeField] private float explosionForce = 100f; //Explosion power
    [SerializeField] private float upwardsModifier = 40f; //Forces recoil upwards
    [SerializeField] private GameObject trailContainer; //Container for all Trails
    [SerializeField] private GameObject randomBulletContainer; //Random bullet container for the innocent gun
    [Header("Debug options")]
    [SerializeField] private bool showExplosionRadius = true;

    private Vector3 direction = Vector3.zero;
    private Vector3 hitPoint = Vector3.zero;
    private bool isRocketHit = false;
    private float floorHeight = 0f;

    private Vector3 startPos;

    private GameManager gameManager;
    private AudioManager audioManager;
    private GameObject trail;

    private void Start()
    {
        startPos = transform.position;
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        audioManager = gameManager.GetAudioManager;

        // Adds a solid capsule collider of radius 1 at runtime in addition to the prefab's
        // colliders.
        gameObject.AddComponent<CapsuleCollider>().radius = 1f;
    }

    private void Update()
    {
        if (!isRocketHit)
        {
            RocketMovement();
        }

        // Rockets that fall below y -30 or travel 30 behind their parent's origin explode and are
        // removed so they do not fly forever.
        if (transform.position.y <= -30f)
        {
            OnlyDestroyRocket();
        }

        if (transform.localPosition.z <= -30f)
        {
            OnlyDestroyRocket();
        }
    }

    /// <summary>
    /// Метод инициализации бонусов к пуле
    /// </summary>
    /// <param name="_direction"></param>
    /// <param name="_speed"></param>
    public void Init(Vector3 _direction, float _speed, float _floorHeight = 0f)
    {
        floorHeight = _floorHeight;

        speed = _speed; //Устанавливает скорость полета
        // Direction is kept in world space, as given, for the look rotation and for the raycast
        // below.
        direction = _direction; //Устанавливает направление полета
        transform.rotation = Quaternion.LookRotation(direction); //полает нос в направлении полета

        if(randomBulletContainer != null)
        {
            // Picks one random child as the visible model and hides the rest; an empty container
            // leaves meshRocket unchanged.
            int index = Random.Range(0, randomBulletContainer.transform.childCount);

            for (int i = 0; i < randomBulletContainer.transform.childCount; i++)
            {
                if (i != index) { randomBulletContainer.transform.GetChild(i).gameObject.SetActive(false); }
                if (i == index) { meshRocket = randomBulletContainer.transform.GetChild(i).gameObject; }
            }
        }

        if (randomPosition && meshRocket)
        {
            meshRocket.transform.localEulerAngles = new Vector3(Random.Range(0f, 360f), meshRocket.transform.localEulerAngles.y, meshRocket.transform.localEulerAngles.z); //Стреляем в случайном вращении
        }
        Debug.DrawRay(transform.position, direction * 20f, Color.green, 2f);

        //With the speed power up active, add a fire trail
        if (PowerUp.GetSpeedPowerUp() != 1f)
        {
            trail = (GameObject)Instantiate(Resources.Load("Johnny/Trail/Fire/Trails_scene"), transform); //Add the game object of the trail to the bullet
        }
    }
    /// <summary>
    /// Метод обработки полета пули
    /// </summary>
    private void RocketMovement()
    {
        if (meshRocket != null)
        {
            //Bullet rotation around the axis
            if (rotationX)
            {
                meshRocket.transform.Rotate(Vector3.up * Time.deltaTime * 80f);
            }
            if (rotationY)
            {
                meshRocket.transform.Rotate(Vector3.forward * Time.deltaTime * 80f);
            }
            if (rotationZ)
            {
                meshRocket.transform.Rotate(Vector3.right * Time.deltaTime * 80f);
            }
        }
        //Speed bullets per frame, depending on the time of the frame by direction
        Vector3 newPos = transform.position + transform.forward * speed * Time.deltaTime;
        //Initializing the distance we want to see for potential contacts
        float lookDistance = Vector3.Distance(transform.position, newPos);

        //FORWARD RAYCAST
        RaycastHit hitInfo;
        // Ignores the Rocket layer so rockets do not hit each other.
        int mask = ~LayerMask.GetMask("Rocket");
        if (Physics.Raycast(transform.position, direction, out hitInfo, lookDistance, mask))
        {
            isRocketHit = true;
            hitPoint = hitInfo.point;
            //Start Async coroutine
            if (transform.position.y - startPos.y >= 1f && floorHeight != 0)
            {
                OnlyDestroyRocket();
            }
            else
            {
                StartCoroutine(RocketHitCoroutine());
            }
        }
        else
        {
            //changing the bullet position by the speed vector taking into account the time of the frame
            transform.position = newPos;
        }
    }

    /// <summary>
    /// Метод, вызываемый при попадании на пол
    /// </summary>
    private void OnlyDestroyRocket()
    {
        isRocketHit = true;
        gameManager.ShakeCamera();
        GameObject explosion = Instantiate(boomPrefab, transform.position, Quaternion.identity, transform.parent);
        // Random.Range with ints excludes the upper bound, so this picks explosion_1 or
        // explosion_2.
        audioManager.Play($"explosion_{Random.Range(1, 3)}");
        Destroy(explosion, 2f);
        gameManager.TapVibrate();
        // Detach the trail before destroying it so its removal is not tied to the rocket's own
        // destruction.
        if (trail != null) { trail.transform.parent = transform.parent; Destroy(trail); }
        if (trailContainer != null)
        {
            TrailParentNull(trailContainer);
        }

        //Destroying a bullet no matter what he has flown into
        Destroy(gameObject);
    }
    /// <summary>
    /// Корутина взаимодействия пули при попадании на объект через время
    /// </summary>
    /// <returns></returns>
    IEnumerator RocketHitCoroutine()
    {
        isRocketHit = true;
        gameManager.ShakeCamera();

        //Destroying/disabling things so as not to interfere with calculations
        GetComponent<SphereCollider>().enabled = false;

        GameObject explosion = Instantiate(boomPrefab, transform.position, Quaternion.identity, gameManager.GetEnvContainer.transform);
        audioManager.Play($"explosion_{Random.Range(1, 3)}");
        Destroy(explosion, 2f);

        //Detach the effect (if any) from the bullet and put some delay to disable its spawn
        if (trail != null) { trail.transform.parent = null; Destroy(trail, 1f); }
        //Removing the effects of the event
        if (trailContainer != null)
        {
            TrailParentNull(trailContainer);
        }

        //Detecting all objects in the bullet explosion radius (in a capsule) - all colliders that were hit
        Collider[] hitColliders = Physics.OverlapCapsule(transform.position, transform.position + Vector3.down, explosionRadius);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].transform.tag == "Сharacter" || hitColliders[i].transform.tag == "Enemy") { hitColliders[i].SendMessage("HitCharacterByRocket", SendMessageOptions.DontRequireReceiver); }
            if (hitColliders[i].transform.tag == "NavGround") { hitColliders[i].SendMessage("CreateNewCube", SendMessageOptions.DontRequireReceiver); }
            if (hitColliders[i].transform.tag == "Barrel") { hitColliders[i].SendMessage("RocketHitBarrel", new BarrelMessage(transform.position), SendMessageOptions.DontRequireReceiver); }
            if (hitColliders[i].transform.tag == "Rope") { hitColliders[i].transform.GetComponent<CableComponent>().HitByRocket(); }
            if (hitColliders[i].transform.tag == "EnvElem")
            {
                if (hitColliders[i].transform.GetComponent<ObjectFracture>()) { hitColliders[i].transform.GetComponent<ObjectFracture>().HitByRocket(); }
                if (hitColliders[i].transform.GetComponent<Wall>()) { hitColliders[i].transform.GetComponent<Wall>().HitByRocket(); }
            }
            if (hitColliders[i].transform.tag == "Key") { hitColliders[i].transform.GetComponent<Key>().HitByRocket(); }

            //A new type of objects that should take damage
            IBulletHit damagable = hitColliders[i].transform.GetComponentInParent<IBulletHit>();
            if (damagable != null)
            {
                damagable.Damage(0, new RaycastHit());
            }
        }
        //Wait for physics fixed updates to get correct sizes of convex mesh colliders
        yield return new WaitForFixedUpdate();
        //Update all colliders after fixing updates
        hitColliders = null;
        hitColliders = Physics.OverlapCapsule(transform.position, transform.position + Vector3.down, explosionRadius);
        //Changing the balance by all colliders that flew into the radius
        foreach (Collider hit in hitColliders)
        {
            if (hit.transform.tag == "FloorBrkParts") { hit.SendMessage("HitByRocket", SendMessageOptions.DontRequireReceiver); }
            Rigidbody rb = hit.GetComponent<Rigidbody>();
            if (rb != null)
                if (hit.tag == "FloorBrkParts")
                {
                    // Floor parts are pushed from a point at their own height so the force is
                    // mostly horizontal.
                    rb.AddExplosionForce(explosionForce, new Vector3(transform.position.x, hit.transform.position.y, transform.position.z), explosionRadius, upwardsModifier);
                }
                else
                {
                    rb.AddExplosionForce(explosionForce, transform.position, explosionRadius, upwardsModifier);
                }
        }

        //Turning off the render of the bullet model in some way to destroy it bypassing the trail (if it is there)
        if (meshRocket == null)
        {
            if (GetComponent<MeshRenderer>())
            {
                GetComponent<MeshRenderer>().enabled = false;
            }
            // Without a mesh model, the first child is assumed to be the visible rocket and is
            // hidden.
            transform.GetChild(0).gameObject.SetActive(false);
        }

        if (meshRocket != null)
        {
            if (meshRocket.GetComponent<MeshRenderer>())
            {
                meshRocket.GetComponent<MeshRenderer>().enabled = false;
            }
            else
            {
                Destroy(transform.GetChild(0).gameObject);
            }
        }

        // The mesh is rebuilt at 0.1, 0.4 and 1.2 seconds after impact to follow pieces as they
        // settle.
        yield return new WaitForSeconds(0.1f);
        MainValues.MeshBuilder.UpdateOnce();
        gameManager.TapVibrate();

        yield return new WaitForSeconds(0.3f);
        MainValues.MeshBuilder.UpdateOnce();

        yield return new WaitForSeconds(0.8f);
        MainValues.MeshBuilder.UpdateOnce();

        //Destroy the bullet entirely
        Destroy(gameObject);
    }

    /// <summary>
    /// Метод, обрабатывающий, если пуля в триггере попала 
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter(Collider other)
    {
        // The flag guards against a second explosion when both the raycast and the trigger fire
        // for the same impact.
        if (!isRocketHit)
        {
            isRocketHit = true;
            if (transform.position.y - startPos.y >= 1f && floorHeight != 0)
            {
                OnlyDestroyRocket();
            }
            else
            {
                StartCoroutine(RocketHitCoroutine());
            }
        }
    }

    /// <summary>
    /// Метод, отвечающий за отображение Radius взрыва пули
    /// </summary>
    private void OnDrawGizmos()
    {
        if (showExplosionRadius)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, explosionRadius);
        }
    }

    /// <summary>
    /// Метод уничтожения пули
    /// </summary>
    public void DestroyRocket()
    {
        // Does nothing once the rocket has already hit, so an external destroy cannot double the
        // explosion.
        if (!isRocketHit)
        {
            GameObject explosion = Instantiate(boomPrefab, transform.position, Quaternion.identity, gameManager.GetEnvContainer.transform);
            audioManager.Play($"explosion_{Random.Range(1, 3)}");
            gameManager.TapVibrate();
            Destroy(explosion, 2f);

            //Detach the effect (if any) from the bullet and put some delay to disable its spawn
            if (trail != null) { trail.transform.parent = null; Destroy(trail, 1f); }
            if (trailContainer != null)
            {
                TrailParentNull(trailContainer);
            }

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Метод медленного уничтожения следов ракеты 
    /// </summary>
    /// <param name="container"></param>
    private void TrailParentNull(GameObject container)
    {
        // Destroy is deferred, so each child is unparented immediately to shrink childCount;
        // otherwise the loop would never end.
        while (container.transform.childCount != 0)
        {
            Destroy(container.transform.GetChild(0).gameObject, 1f);
            container.transform.GetChild(0).transform.parent = null;
        }
    }
}
