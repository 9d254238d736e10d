/*
 * Bit flags for string formatting: None is zero and Proper is bit 0.
 */
using System;

namespace AbsoluteZero
{
	[Flags]
	public enum StringifyOptions
	{
		None = 0,
		Proper = 1 << 0
	}
}
