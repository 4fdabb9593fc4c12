// Stand-in for the phone vibration plugin: Init prepares it, VibratePop is one short buzz. Each buzz
// is printed ("Vibrate: pop") through EngineHost.Output and counted in Count for tests.
using UnityEngine;

public static class Vibration
{
    public static bool Initialized { get; private set; }
    public static int Count { get; set; }

    public static void Init()
    {
        Initialized = true;
    }

    public static void VibratePop()
    {
        Count++;
        EngineHost.Output("Vibrate: pop");
    }
}
