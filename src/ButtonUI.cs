/*
 * Switches between an on and an off version of a button by showing exactly one of two objects, and
 * sets interactability on both versions together.
 */
using UnityEngine;
using UnityEngine.UI;
public class ButtonUI : MonoBehaviour
{
    [SerializeField] private GameObject buttonOn;
    [SerializeField] private GameObject buttonOff;

    public void ChangeState(bool state)
    {
        if (state)
        {
            buttonOn.SetActive(true);
            buttonOff.SetActive(false);
        }
        else
        {
            buttonOn.SetActive(false);
            buttonOff.SetActive(true);
        }
    }

    public void IsInteractable(bool state)
    {
        // Both objects must carry a Button component.
        buttonOn.GetComponent<Button>().interactable = state;
        buttonOff.GetComponent<Button>().interactable = state;
    }
}
