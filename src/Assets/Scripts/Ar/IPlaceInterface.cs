/*
 * Lets a plane announce when a BaseDragObject lands on it or leaves it, through one delegate shape
 * that hands the dragged object to each subscriber.
 */
using DRARITEC.MoveObject;

namespace Assets.Scripts.Ar
{
    public delegate void MovableObjectEventHandler(BaseDragObject movableObject);

    public interface IPlaceInterface
    {
        /// <summary>
        /// Событие, возникающее при положении объекта на плоскость.
        /// </summary>
        event MovableObjectEventHandler OnPlaceEvent;

        /// <summary>
        /// Событие, возникающее при снятии объекта с плоскости.
        /// </summary>
        event MovableObjectEventHandler OnReleaseEvent;
    }
}
