/*
 * Stores one GameObject reference for other code to set and read; it is null until set.
 */
using UnityEngine;

public class EndOfRope : MonoBehaviour
{
    GameObject connectedObject;

    public GameObject GetConnectedObject()
    {
        return connectedObject;
    }

    public void SetConnectedObject(GameObject _gameObject)
    {
        connectedObject = _gameObject;     
    }
}
