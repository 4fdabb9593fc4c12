using UnityEngine;

public class RandomRotate : MonoBehaviour
{
#region Wind rotation
    private void OnEnable()
    {
        // Random.Range(1, 4) with ints gives 1 to 3, so each axis turns by 90, 180 or 270 degrees.
        int rotateY = Random.Range(1, 4);
        int rotateX = Random.Range(1, 4);
        int rotateZ = Random.Range(1, 4);
        transform.Rotate(new Vector3(rotateX * 90, rotateY * 90, rotateZ * 90));
    }
    #endregion
}
