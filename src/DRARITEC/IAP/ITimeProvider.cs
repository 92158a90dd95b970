/*
 * Source of the current UTC time as a DateTime.
 */
using System;

namespace DRARITEC.IAP
{
	public interface ITimeProvider
	{
		DateTime GetUtcNow();
	}
}
