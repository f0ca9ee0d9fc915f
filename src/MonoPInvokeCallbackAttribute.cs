/*
 * Attribute placed on static methods that are handed to native code, as turretHandler is. Its
 * constructor takes the delegate type and keeps nothing.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute( Type type )
    {
    }
}
