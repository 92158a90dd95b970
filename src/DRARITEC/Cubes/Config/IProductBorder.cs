/*
 * Product contract exposing a border level expansion as an integer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.Config
{
    public interface IProductBorder
    {
        int BorderLevelExpanse { get; }
    }
}
