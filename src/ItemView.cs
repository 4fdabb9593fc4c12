/*
 * Shows the shop window or the power-up window, never both. Choosing PowerUp also calls Init on
 * the power-up view every time it is selected, and any other value changes nothing.
 */
using UnityEngine;

public class ItemView : MonoBehaviour
{
    public enum ItemSelected { Shop, PowerUp };

    [SerializeField] private GameObject shopView;
    [SerializeField] private GameObject powerUpView;

    //method for activate shop or power ups window
    public void SelectItemView(ItemSelected selected)
    {
        switch (selected)
        {
            case ItemSelected.Shop:
                shopView.SetActive(true);
                powerUpView.SetActive(false);
                break;
            case ItemSelected.PowerUp:
                shopView.SetActive(false);
                powerUpView.SetActive(true);
                powerUpView.GetComponent<PowerUpItemView>().Init();
                break;
            default:
                break;
        }
    }
}
