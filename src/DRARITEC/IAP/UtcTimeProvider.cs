/*
 * Time source for the purchase manager and the player progress: the system clock in UTC.
 */
using System;

namespace DRARITEC.IAP
{
    public class UtcTimeProvider : ITimeProvider
    {
        public DateTime GetUtcNow()
        {
            return DateTime.UtcNow;
        }
    }
}
