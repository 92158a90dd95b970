/*
 * Ad network contract: Init, a bool-returning show attempt, an availability check, and shown and
 * closed events.
 */
using System;

namespace QuaroLor
{
    public interface IExternalAdvertisingNetwork
    {
        event Action Shown;

        event Action Closed;

        void Init();
        
        bool TryToShowAd();
        
        bool CanShowAnything();
    }
}
