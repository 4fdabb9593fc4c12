/*
 * Shows one randomly chosen child as the visible box. On the first hit it hides that box, plays a
 * particle object taken from inside it, and two seconds later destroys the particles and this
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomObjAndPartcls : MonoBehaviour, IBulletHit
{
    private bool isHit;

    private GameObject activeBox;

    void Start()
    {
        // Int Range excludes its max, so with 3 children index is 0, 1 or 2.
        int index = Random.Range(0, gameObject.transform.childCount);

        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            if (i != index)
            {
                gameObject.transform.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                activeBox = gameObject.transform.GetChild(i).gameObject;
            }
        }
    }

    public void Damage(int damage = 0, RaycastHit hit = new RaycastHit())
    {
        if (isHit) return;
        isHit = true;
        // Index 0 is activeBox's own Transform, so index 1 is its first child, used as the
        // particle object and moved out to this object's parent.
        Transform[] transforms = activeBox.GetComponentsInChildren<Transform>(true);
        transforms[1].transform.parent = gameObject.transform.parent;

        StartCoroutine(ShowPartcls(transforms[1].gameObject));
    }

    private IEnumerator ShowPartcls(GameObject particles)
    {
        yield return new WaitForEndOfFrame();
        activeBox.GetComponent<MeshRenderer>().enabled = false;
        particles.SetActive(true);
        particles.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(2f);
        Destroy(particles);
        Destroy(this.gameObject);
    }
}
