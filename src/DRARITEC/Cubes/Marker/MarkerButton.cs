/*
 * The button part of the drag marker; the marker controller holds it as a serialized reference.
 */
using UnityEngine;

namespace DRARITEC.Cubes.Marker
{
    public class MarkerButton : MonoBehaviour
    {
    }
}
