/*
 * Keeps the object active only while SDK.OpenGame is set; openClick forwards to SDK.OpenMoreGame.
 */
using UnityEngine;
using UnityEngine.UI;

public class openGame : MonoBehaviour
{
   

    private void OnEnable()
    {
        this.gameObject.SetActive(FindObjectOfType<SDK>().OpenGame);
    }

    public void openClick() {
        FindObjectOfType<SDK>().OpenMoreGame();
    }
}
