/*
 * Asks a native iOS plugin for the "guidance" config value and saves the reply in PlayerPrefs
 * under ABTEST, as "A" or "B". On any other platform getTurret does nothing.
 */
using System.Runtime.InteropServices;
using System;
using UnityEngine;

public class ABTest
{
    [DllImport("__Internal")]

    private static extern void _getConfig(string key, IntPtr configHandler);

    [MonoPInvokeCallback(typeof(ConfigHandler))]
    private static void turretHandler(string resultStr)
    {
        // Any reply other than exactly "A", null included, is stored as "B".
        if ("A".Equals(resultStr))
        {
            PlayerPrefs.SetString("ABTEST", "A");
        } else
        {
            PlayerPrefs.SetString("ABTEST", "B");
        }
        //ios custom hook. Callback from ios plugin
        
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ConfigHandler(string resultString);

    public static void getTurret()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
			IntPtr maincallback = Marshal.GetFunctionPointerForDelegate(new ConfigHandler(turretHandler));
            _getConfig("guidance", maincallback);
        }
    }
}
