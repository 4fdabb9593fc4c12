using UnityEngine;

public class DontDestroyScript : MonoBehaviour
{
    void Start()
    {
        // Passing the component keeps its whole GameObject across scene loads, starting from
        // Start.
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
