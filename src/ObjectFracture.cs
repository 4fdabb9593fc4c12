/*
 * Replaces the object with destroyPrefab when HitByRocket is called, or deletes it once it falls
 * below y -50. The broken copy takes the same position, rotation and scale and is parented under
 * the env container fetched in Start.
 */
using UnityEngine;

public class ObjectFracture : MonoBehaviour
{
    [SerializeField] private GameObject destroyPrefab;
    
    private GameManager gameManager = null;
    
    private GameObject envContainer;

    private void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        envContainer = gameManager.GetEnvContainer;
    }

    private void Update()
    {
        if (transform.position.y <= -50f)
        {
            Destroy(gameObject);
        }
    }
    
    public void HitByRocket()
    {
        if (destroyPrefab == null)
        {
            return;
        }
        GameObject brokenCopy = Instantiate(destroyPrefab, transform.position, transform.rotation, envContainer.transform);
        // Instantiate keeps the prefab's own scale, so the original's scale is copied over.
        brokenCopy.transform.localScale = transform.localScale;
        brokenCopy.transform.position = transform.position;
        Destroy(gameObject);
        
    }
}
