/*
 * Attribute whose constructor takes a Type and discards it; it carries no data.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type)
	{
	}
}
