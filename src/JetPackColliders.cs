/*
 * Passes a hit on this collider to the JetPackMan component on the object set in the inspector.
 */
using UnityEngine;

public class JetPackColliders : MonoBehaviour
{
    [SerializeField] private GameObject main; 

    void Start()
    {
        
    }
    
    public void HitCharacterByRocket()
    {
        main.GetComponent<JetPackMan>().HitCharacterByRocket();
    }
}
