/*
 * Target operating systems, with a fallback Unknown value.
 */
using System;

namespace DRARITEC.Unity.Platform
{
	public enum OperatingSystem
	{
		iOS,
		Android,
		Unknown
	}
}
