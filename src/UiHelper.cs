/*
 * Closes its own object, through a Fade component's SetActiveState(false) when one is attached, or
 * by deactivating the object otherwise; the sequence variant sets GameManager.StartSequenceNext
 * only on the Fade path.
 */
using UnityEngine;

public class UiHelper : MonoBehaviour
{
    public void SelfClose()
    {
        if (GetComponent<Fade>())
        {
            GetComponent<Fade>().SetActiveState(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void SelfCloseAndSequence()
    {
        if (GetComponent<Fade>())
        {
            GetComponent<Fade>().SetActiveState(false);
            GameManager.StartSequenceNext = true;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
