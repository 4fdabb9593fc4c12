/*
 * Deactivates its own GameObject as soon as it is enabled.
 */
using UnityEngine;

public class AndroidHide : MonoBehaviour
{
    void OnEnable()
    {
        this.gameObject.SetActive(false);
    }
}
