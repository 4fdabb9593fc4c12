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
                // A MonoBehaviour lives on a GameObject, so the instance gets one of its own.
                s_cross = new GameObject("GarvotroCross").AddComponent<GarvotroCross>();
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
