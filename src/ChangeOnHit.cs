/*
 * On a hit, strips every component but the Transform from this object, then activates it and all
 * its descendants, inactive ones included, so the inner objects take its place.
 */
using UnityEngine;

public class ChangeOnHit : MonoBehaviour, IBulletHit
{
    //Disabled on hit component and enable all inner objects

    public void Damage(int damage = 0, RaycastHit hit = new RaycastHit())
    {
        DisableAllOnMain();
    }

    private void DisableAllOnMain()
    {
        foreach (Component comp in gameObject.GetComponents<Component>())
        {
            // The Transform holds the children that are about to be shown, so it is kept.
            if (comp is Transform)
            {
                continue;
            }
            else
            {
                Destroy(comp);
            }
        }

        TurnOnInnerObjects();
    }

    private void TurnOnInnerObjects()
    {
        foreach (Transform comp in gameObject.GetComponentsInChildren<Transform>(true))
        {
            comp.gameObject.SetActive(true);
        }
    }
}
