/*
 * Declares a sealed attribute whose constructor accepts a Type but does not store it.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute (Type type) { }
}
