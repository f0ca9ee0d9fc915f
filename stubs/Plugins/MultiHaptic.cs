// Stand-in for the MultiHaptic plug-in (the phone's vibration motor; a device that only logs).
using UnityEngine;

public static class MultiHaptic
{
    public static void HapticHeavy()
    {
        Debug.Log("Haptic: heavy");
    }

    public static void HapticMedium()
    {
        Debug.Log("Haptic: medium");
    }

    public static void HapticLight()
    {
        Debug.Log("Haptic: light");
    }
}
