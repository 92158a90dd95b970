/*
 * Turns a dropped drag object into a tile-usage analytics event. Only terrain objects are
 * reported, and each surface type maps to its own event value, with Forest reported as earth and
 * North as ice.
 */
using DRARITEC.Cubes.Cells;
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using UnityEngine;

namespace Statistics
{
    public static class StatisticInfoAdapt
    {
        public static void InfoForStatisticsFromDragObject(BaseDragObject dragObject)
        {
            // Non-terrain objects send nothing.
            if (dragObject.ElementType == ElementTypes.Terrain)
            {
                UsedTerrainTypeInfo(dragObject);
            }
        }

        /// <summary>
        /// When called directly, the terrain check is skipped and the surface type of whatever
        /// object is passed gets reported.
        /// </summary>
        public static void UsedTerrainTypeInfo(BaseDragObject dragObject)
        {
            // Sand and Water map to their matching values; any other surface type only logs a
            // warning and sends nothing.
            switch (dragObject.Data.SurfaceType)
            {
                case SurfaceType.Forest:
                    Debug.Log("I drop earth");
                    StatisticsSender.SendEvent(StatisticsEventType.Tile, StatisticsEventData.used_earth);
                    break;
                case SurfaceType.North:
                    Debug.Log("I drop ice");
                    StatisticsSender.SendEvent(StatisticsEventType.Tile, StatisticsEventData.used_ice);
                    break;
                case SurfaceType.Sand:
                    Debug.Log("I drop sand");
                    StatisticsSender.SendEvent(StatisticsEventType.Tile, StatisticsEventData.used_sand);
                    break;
                case SurfaceType.Water:
                    Debug.Log("I drop water");
                    StatisticsSender.SendEvent(StatisticsEventType.Tile, StatisticsEventData.used_water);
                    break;
                default:
                    Debug.LogWarning("unkown type of surface");
                    break;
            }
        }
    }
}
