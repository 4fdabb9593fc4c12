using UnityEngine;

/// <summary>
/// Wall that breaks into a grid of rows by column bricks. Every second row is offset by half a
/// brick, like masonry.
/// </summary>
public class Wall : MonoBehaviour
{
    [Header("Bricks conf")][SerializeField] private int rows, column;
    
    private GameManager gameManager = null; 
    
    private GameObject envContainer;
    
    private void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        envContainer = gameManager.GetEnvContainer;
    }

    private void Update()
    {
        
    }

    public void HitByRocket()
    {
        var width = transform.localScale.x;
        var height = transform.localScale.y;

        // For example, a 4 by 2 wall with 4 columns and 2 rows gives bricks 1 wide and 1 high,
        // with a half-brick offset of 0.5.
        float width_each = width / column;
        float height_each = height / rows;
        float width_plus = width_each / 2;

        // Odd rows are aligned. Even rows shift right by half a brick, with half bricks filling
        // both ends.
        int order = 1;
        
        // The bricks are built under an empty parent at the wall position, and then rotated with
        // it. This keeps the grid in the wall's local plane.
        GameObject x = new GameObject();
        x.transform.position = transform.position;
        
        // Centre of the bottom-left brick, computed in world axes before rotation.
        Vector3 origin = new Vector3(transform.position.x - width / 2 + width_each / 2,
            transform.position.y - height / 2 + height_each / 2, transform.position.z);
        for (int count = 0; count < rows; count++)
        {
            for (int i = 0; i < column; i++)
            {
                GameObject v = new GameObject();
                MeshRenderer mr = v.AddComponent<MeshRenderer>();
                mr.material = GetComponent<MeshRenderer>().material;
                mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                mr.receiveShadows = false;
                v.AddComponent<MeshFilter>().mesh = GetComponent<MeshFilter>().mesh;
                v.AddComponent<Rigidbody>();
                v.AddComponent<BoxCollider>();
                v.transform.localScale = new Vector3(width_each, height_each,
                    transform.localScale.z);
                Vector3 pos = Vector3.zero;
                if (order % 2 != 0)
                {
                    pos = origin + new Vector3(width_each * i, height_each * count, 0);
                }
                else
                {
                    // On a shifted row the last full brick would stick out past the edge, so a
                    // half brick replaces it and the full brick v is destroyed.
                    if (i != column - 1)
                    {
                        pos = origin + new Vector3(width_each * i + width_plus, height_each * count, 0);
                    }
                    else
                    {
                        Destroy(v);
                        GameObject x1 = new GameObject();
                        MeshRenderer mr1 = x1.AddComponent<MeshRenderer>();
                        mr1.material = GetComponent<MeshRenderer>().material;
                        mr1.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                        mr1.receiveShadows = false;
                        x1.AddComponent<MeshFilter>().mesh = GetComponent<MeshFilter>().mesh;
                        x1.AddComponent<Rigidbody>();
                        x1.AddComponent<BoxCollider>();
                        x1.transform.localScale = new Vector3(width_each/2, height_each,
                            transform.localScale.z);
                        Vector3 pos1 = origin + new Vector3(width_each * i + width_plus/2, height_each * count, 0);
                        x1.transform.position = pos1;
                        x1.transform.parent = x.transform;
                        
                    }
                    // The first brick of a shifted row also gets a half brick at its left, filling
                    // the gap at the wall edge.
                    if(i == 0)
                    {
                        GameObject x1 = new GameObject();
                        MeshRenderer mr1 = x1.AddComponent<MeshRenderer>();
                        mr1.material = GetComponent<MeshRenderer>().material;
                        mr1.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                        mr1.receiveShadows = false;
                        x1.AddComponent<MeshFilter>().mesh = GetComponent<MeshFilter>().mesh;
                        x1.AddComponent<Rigidbody>();
                        x1.AddComponent<BoxCollider>();
                        x1.transform.localScale = new Vector3(width_each / 2, height_each,
                            transform.localScale.z);
                        Vector3 pos1 = origin + new Vector3(width_each * i - width_plus / 2, height_each * count, 0);
                        x1.transform.position = pos1;
                        x1.transform.parent = x.transform;
                    }
                }
                
                v.transform.position = pos;
                v.transform.parent = x.transform;
            }

            order++;
        }
               
        // The parent's rotation is set after the bricks are placed, so they turn about the wall's
        // centre.
        x.transform.rotation = transform.rotation;
        x.transform.parent = envContainer.transform;
        Destroy(gameObject);
    }
    
}
