/*
 * Builds a multi-storey boss level. For every level-part prefab it lays a grid of randomly rotated
 * floor tiles at that storey's height, places the part above the grid, and then rebuilds the
 * navigation mesh once. In Start it finds the GameManager by name, shares the floor height with
 * it, and moves the camera into the boss view. MoveToNextFloor later raises the player container
 * by one storey.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossLevel : MonoBehaviour
{
    [Header("Levels")]
    [SerializeField] List<GameObject> levelPartsPrefabs = new List<GameObject>();
    [SerializeField] float floorHeight = 3;
    [SerializeField] int floorRows = 10;
    [SerializeField] int floorCol = 10;

    [Header("Camera position")]
    [SerializeField] Vector3 camPosition = Vector3.zero;
    public Vector3 GetCamPosition { get => camPosition; }
    [SerializeField] Vector3 camAngle = Vector3.zero;
    public Vector3 GetCamAngle { get => camAngle; }

    [Header("Camera speed")]
    float movingUpSpeed = 3f;

    [SerializeField] GameObject floorPrefab;
    private GameObject gameManager;
    private GameObject levelContainer;
    void Start()
    {
        gameManager = GameObject.Find("GameManager");
        levelContainer = gameManager.GetComponent<GameManager>().GetLevelContainer;
        // The floor height is handed to GameManager before the floors are built, so other code
        // sees the same spacing.
        gameManager.GetComponent<GameManager>().FloorHeight = floorHeight;

        CreateFloor();
        StartCoroutine(gameManager.GetComponent<GameManager>().GetPlayer.GetComponent<ContainerMovement>()
            .MoveCameraToPosition(camPosition, camAngle));
    }

    void Update()
    {
    }

    private void CreateFloor()
    {
        for (int i = 0; i < levelPartsPrefabs.Count; i++)
        {
            // Integer division centres the grid. With floorRows = 10, 10/2 = 5 gives rowPos =
            // -4.5, and rows 0 to 9 land at x = -4.5 to 4.5.
            float rowPos = -(floorRows / 2) + 0.5f;
            float colPos = -(floorCol / 2) + 0.5f;
            for (int row = 0; row < floorRows; row++)
            {
                for (int col = 0; col < floorCol; col++)
                {
                    int rotation = Random.Range(0, 4);
                    GameObject instance = Instantiate(floorPrefab, levelContainer.transform);
                    // Tiles sit 0.25 below each storey's base. Storey i starts at floorHeight * i;
                    // with the default 3, storey 2 tiles are at y = 5.75.
                    instance.transform.position = new Vector3(row + rowPos, -0.25f + floorHeight * i, col + colPos);
                    // Random.Range with int arguments excludes 4, so each tile gets 0, 90, 180 or
                    // 270 degrees.
                    instance.transform.rotation = Quaternion.Euler(new Vector3(0, rotation * 90, 0));
                }
            }
            Vector3 levelPrefabPos = new Vector3(0, floorHeight * i, 0);
            // Parts are parented to this object's parent, while tiles go under the level
            // container.
            Instantiate(levelPartsPrefabs[i], levelPrefabPos, Quaternion.identity, transform.parent);
        }
        // The navigation mesh is built after all storeys exist, so it covers every floor.
        MainValues.MeshBuilder.CreateNavMeshData();
        MainValues.MeshBuilder.UpdateOnce();
    }

    public void MoveToNextFloor()
    {
        // movingUpSpeed is not serialized, so the climb always uses 3 units per second, not the
        // container's own setting.
        gameManager.GetComponent<GameManager>().GetPlayer.GetComponent<ContainerMovement>()
            .MoveUp(floorHeight, movingUpSpeed);
    }
}
