/*
 * Component whose OnEnable is empty, so enabling it changes nothing.
 */
using UnityEngine;

public class AndroidCNHide : MonoBehaviour
{

    void OnEnable()
    {
    }
}
