/*
 * Product contract listing the string ids of objects a pack contains.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.Config
{
    public interface IProductObjectsPack
    {
        List<string> ObjectIds { get; }
    }
}
