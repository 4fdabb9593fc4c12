/*
 * Lets a floor cube break under an explosion. CreateNewCube swaps an ordinary cube for
 * levelCubeBrkPrefab at the same pose under the level container, and HitByRocket turns such a copy
 * into a falling physics body. Once a cube has dropped 2 units below where it started, it is
 * deactivated 2 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class FloorCube : MonoBehaviour
{
    [SerializeField] private GameObject levelCubeBrkPrefab;
    
    private GameManager gameManager = null;
    
    private GameObject levelContainer;
    
    private ObjectsPool poolObjects;
    
    private Vector3 startPos;

    private bool hide;
    
    private void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        levelContainer = gameManager.GetLevelContainer;
        startPos = transform.position;
    }
    
    private void Update()
    {
        // Example: a cube starting at y 0 hides after reaching y -2; the hide flag keeps the
        // coroutine from starting again every frame.
        if (transform.position.y - startPos.y <= -2 && !hide)
        {
            hide = true;
            StartCoroutine(HideCoroutine());
        }
    }

    private IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(2f);
        gameObject.SetActive(false);
    }

    public void HitByRocket()
    {
        // Only objects whose name starts with CubeBrk react, which includes clones of a prefab
        // with that name.
        if (!transform.name.StartsWith("CubeBrk"))
        {
            return;
        }
        Rigidbody body = GetComponent<Rigidbody>();
        body.isKinematic = false;
        body.useGravity = true;
    }

    private void CreateNewCube()
    {
        // Breakable copies and EnvElem-tagged cubes are skipped, so a copy is never replaced
        // again.
        if (transform.name.StartsWith("CubeBrk") || transform.tag == "EnvElem")
        {
            return;
        }
        Instantiate(levelCubeBrkPrefab, transform.position, transform.rotation, levelContainer.transform);
        Destroy(gameObject);
    }

    private IEnumerator DestroyCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        GetComponent<MeshCollider>().enabled = false;
        yield return new WaitForFixedUpdate();
    }
}
