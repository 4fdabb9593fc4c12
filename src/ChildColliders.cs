/*
 * Forwards a hit on a limb to the BadMan or GoodMan component on the root object recorded by
 * SetParent.
 */
using UnityEngine;

public class ChildColliders : MonoBehaviour
{
    private GameObject parent;

    public void SetParent(GameObject _gameObject)
    {
        parent = _gameObject;
    }

    public void HitCharacterByRocket()
    {
        if(parent.GetComponent<BadMan>())
            parent.GetComponent<BadMan>().HitCharacterByRocket();
        if(parent.GetComponent<GoodMan>())
            parent.GetComponent<GoodMan>().HitCharacterByRocket();
    }
    
}
