/*
 * Category scroll states: idle, dragging, inertial coasting, or moving to focus.
 */
using UnityEngine.EventSystems;

namespace DRARITEC.Cubes.UI
{
	public enum CategoryScrollStates
	{
		Idle,
		InDrag,
		InInertia,
		MovingToFocus
	}
}
