/*
 * Bit flags for tweak entries; Default is zero, meaning no flag is set.
 */
using System;

namespace Pelsara.Framework.TweakPanel
{
	[Flags]
	public enum TweakFlag
	{
		Default = 0,
		ReadOnly = 1
	}
}
