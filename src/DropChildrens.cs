/*
 * On the first hit, moves each object in dropList under this object's parent and gives it a
 * Rigidbody so it falls under physics; later hits do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropChildrens : MonoBehaviour, IBulletHit
{
    //taregt on Damage to drop childrens on the ground realtime with adding rigidbody component

    public List<GameObject> dropList = new List<GameObject>();

    private bool isHit;

    private Transform parent;

    private void Start()
    {
        // Cached once at start; if this object is a scene root, the dropped items become roots
        // too.
        parent = transform.parent;
    }

    public void Damage(int damage = 0, RaycastHit hit = new RaycastHit())
    {
        if (!isHit)
        {
            DropObjects();
        }
    }

    private void DropObjects()
    {
        // Set before the loop, so any later Damage call skips the drop.
        isHit = true;
        for (int i = 0; i < dropList.Count; i++)
        {
            dropList[i].gameObject.transform.parent = parent;
            dropList[i].gameObject.AddComponent<Rigidbody>();
        }
    }

}
