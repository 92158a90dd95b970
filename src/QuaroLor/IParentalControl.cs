/*
 * Shows a parental check; AgeConfirmed is the event subscribers wait on.
 */
using System;

namespace QuaroLor
{
    public interface IParentalControl
    {
        void ShowParentalControl();
        
        event Action AgeConfirmed;
    }
}
