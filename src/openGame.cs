using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A "more games" button that stays visible only when SDK.OpenGame is true, which is the OPPO
/// channel.
/// </summary>
public class openGame : MonoBehaviour
{
   

    private void OnEnable()
    {
        bool isop = FindObjectOfType<SDK>().OpenGame;
        this.gameObject.SetActive(isop);
    }

    public void openClick() {
        FindObjectOfType<SDK>().OpenMoreGame();
    }
}
