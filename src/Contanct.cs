/*
 * Keeps this object active only while SDK reports Contact as true.
 */
using UnityEngine;

public class Contanct : MonoBehaviour
{
    private void OnEnable()
    {
        SDK sdk = FindObjectOfType<SDK>();
        this.gameObject.SetActive(sdk.Contact);
    } 
}
