/*
 * Empty component whose GameObject CubeEntity clones as the negative craft effect.
 */
using UnityEngine;

namespace DRARITEC.Cubes.Effects
{
    public class NegativeCraftEffect : MonoBehaviour
    {
    }
}
