/*
 * Empty component whose GameObject CubeEntity clones as the positive craft effect.
 */
using UnityEngine;

namespace DRARITEC.Cubes.Effects
{
    public class CraftEffect : MonoBehaviour
    {			
    }
}
