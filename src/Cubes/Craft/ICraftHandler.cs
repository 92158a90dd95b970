/*
 * Crafting a dragged object returns a UniRx Unit stream for the caller to subscribe to.
 */
using System;
using UniRx;
namespace Cubes.Craft
{
    public interface ICraftHandler
    {
        IObservable<Unit> OnCraft(DRARITEC.MoveObject.BaseDragObject dragObject, bool isNewCraft);
    }
}
