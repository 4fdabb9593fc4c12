/*
 * Holds one shop entry's Inspector-set data: whether it is active or opened, its icon and its
 * preview object. Properties expose these, and the icon can only be read.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    [Header("Item")]
    [SerializeField] private bool itemActive = false;
    [SerializeField] private bool itemOpen = false;
    [SerializeField] private Sprite itemImage;
    [SerializeField] private GameObject shopPreviewItem;
    /// <summary>
    /// Public, so it can be reached directly, unlike the other fields, which go through properties.
    /// </summary>
    [SerializeField] public bool doNotRotateInShop = false;


    public bool ItemActive
    {
        get
        {
            return itemActive; 
        }
        set
        {
            itemActive = value;
        }
    }

    public bool ItemOpen
    {
        get
        {
            return itemOpen;
        }
        set
        {
            itemOpen = value;
        }
    }

    public Sprite ItemImage
    {
        get
        {
            return itemImage;
        }
    }

    public GameObject ShopPreviewItem
    {
        get
        {
            return shopPreviewItem;
        }
        set
        {
            shopPreviewItem = value;
        }
    }

}
