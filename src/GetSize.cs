/*
 * Reads width and height as floats from native functions linked into the player, and exposes each
 * through a public static wrapper.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class GetSize
{
    [DllImport("__Internal", EntryPoint = "GetSizeWidth")]
    static private extern float GetSizeWidth();
    [DllImport("__Internal", EntryPoint = "GetSizeHeight")]
    static private extern float GetSizeHeight();

    public static float GetHeight()
    {
        return GetSizeHeight(); 
    }

    public static float GetWidth()
    {
        return GetSizeWidth();
    }

}
