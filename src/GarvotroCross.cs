using UnityEngine;

public class GarvotroCross : MonoBehaviour
{
    /// <summary>
    /// Static instance shared by every caller of Instance.
    /// </summary>
    private static GarvotroCross s_cross;

    public static GarvotroCross Instance
    {
        get
        {
            if (s_cross == null)
            {
                // Unity does not allow creating a MonoBehaviour with new; such an object is not
                // attached to any GameObject.
                s_cross = new GarvotroCross();
            }
            return s_cross;
        }
    }
  
    private void Start()
    {
        // Keeps this object alive when scenes load.
        DontDestroyOnLoad(this);
    }

    private void Update()
    {
    }
}
