/*
 * Breaks a wall into loose bricks when HitByRocket is called. It builds a rows by column grid of
 * bricks that reuse the wall's mesh and material, each with a Rigidbody and BoxCollider. Every
 * second row is shifted by half a brick, with half bricks filling both ends. The bricks are
 * grouped under an empty object at the wall's centre, which takes the wall's rotation and moves
 * under the env container before the wall is destroyed.
 */
using UnityEngine;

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
        // localScale is taken as the wall's size, which matches a mesh one unit across.
        var width = transform.localScale.x;
        var height = transform.localScale.y;

        // Example: a 4 by 2 wall with 4 columns and 2 rows gives 1 by 1 bricks and a half-brick
        // shift of 0.5.
        float width_each = width / column;
        float height_each = height / rows;
        float width_plus = width_each / 2;

        int order = 1;
        
        GameObject bricks = new GameObject();
        bricks.transform.position = transform.position;
        
        // origin is the centre of the bottom-left brick; in the example it lies 1.5 left of and
        // 0.5 below the wall's centre.
        Vector3 origin = new Vector3(transform.position.x - width / 2 + width_each / 2,
            transform.position.y - height / 2 + height_each / 2, transform.position.z);
        for (int count = 0; count < rows; count++)
        {
            for (int i = 0; i < column; i++)
            {
                GameObject brick = new GameObject();
                MeshRenderer mr = brick.AddComponent<MeshRenderer>();
                mr.material = GetComponent<MeshRenderer>().material;
                mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                mr.receiveShadows = false;
                brick.AddComponent<MeshFilter>().mesh = GetComponent<MeshFilter>().mesh;
                brick.AddComponent<Rigidbody>();
                brick.AddComponent<BoxCollider>();
                brick.transform.localScale = new Vector3(width_each, height_each,
                    transform.localScale.z);
                Vector3 pos = Vector3.zero;
                // order starts at 1, so rows 0, 2, 4 form a straight grid; in the example their
                // bricks centre at -1.5, -0.5, 0.5 and 1.5 from the wall's centre.
                if (order % 2 != 0)
                {
                    pos = origin + new Vector3(width_each * i, height_each * count, 0);
                }
                else
                {
                    // On a shifted row the last full brick would stick out past the edge, so a
                    // half brick replaces it and the full brick is destroyed.
                    if (i != column - 1)
                    {
                        // In the example the shifted full bricks centre at -1.0, 0.0 and 1.0.
                        pos = origin + new Vector3(width_each * i + width_plus, height_each * count, 0);
                    }
                    else
                    {
                        Destroy(brick);
                        GameObject halfBrick = new GameObject();
                        MeshRenderer mr1 = halfBrick.AddComponent<MeshRenderer>();
                        mr1.material = GetComponent<MeshRenderer>().material;
                        mr1.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                        mr1.receiveShadows = false;
                        halfBrick.AddComponent<MeshFilter>().mesh = GetComponent<MeshFilter>().mesh;
                        halfBrick.AddComponent<Rigidbody>();
                        halfBrick.AddComponent<BoxCollider>();
                        halfBrick.transform.localScale = new Vector3(width_each/2, height_each,
                            transform.localScale.z);
                        // The right half brick sits a quarter brick past its slot: at 1.75 in the
                        // example, spanning 1.5 to 2.0.
                        Vector3 pos1 = origin + new Vector3(width_each * i + width_plus/2, height_each * count, 0);
                        halfBrick.transform.position = pos1;
                        halfBrick.transform.parent = bricks.transform;
                        
                    }
                    // A left half brick fills the gap the shift leaves at the start, centred at
                    // -1.75 and spanning -2.0 to -1.5. With a single column, both half bricks
                    // replace the only brick.
                    if(i == 0)
                    {
                        GameObject halfBrick = new GameObject();
                        MeshRenderer mr1 = halfBrick.AddComponent<MeshRenderer>();
                        mr1.material = GetComponent<MeshRenderer>().material;
                        mr1.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                        mr1.receiveShadows = false;
                        halfBrick.AddComponent<MeshFilter>().mesh = GetComponent<MeshFilter>().mesh;
                        halfBrick.AddComponent<Rigidbody>();
                        halfBrick.AddComponent<BoxCollider>();
                        halfBrick.transform.localScale = new Vector3(width_each / 2, height_each,
                            transform.localScale.z);
                        Vector3 pos1 = origin + new Vector3(width_each * i - width_plus / 2, height_each * count, 0);
                        halfBrick.transform.position = pos1;
                        halfBrick.transform.parent = bricks.transform;
                    }
                }
                
                brick.transform.position = pos;
                brick.transform.parent = bricks.transform;
            }

            order++;
        }
               
        // The bricks are laid out along world axes around the wall's centre, then rotated together
        // through the parent, which sits at that centre.
        bricks.transform.rotation = transform.rotation;
        bricks.transform.parent = envContainer.transform;
        Destroy(gameObject);
    }
    
}
