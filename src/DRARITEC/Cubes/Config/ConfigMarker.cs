/*
 * Marker timing and colour settings kept in an asset, all zero until set there. The durations are
 * grouped by where the move starts (UI, world, terrain, outside the borders) and by the outcome
 * (drop, craft, delete).
 */
using UnityEngine;

namespace DRARITEC.Cubes.Config
{
    public class ConfigMarker : ScriptableObject
    {
        public float DurationTapToDrag;
        public float DurationMove;

        //Переходы в статус DROP
        public float DurationFromUiDrop;
        public float DurationFromUiCraft;
        public float DurationFromUiDelete;

        public float DurationFromWorldDrop;
        public float DurationFromWorldCraft;
        public float DurationFromWorldDelete;

        public float DurationTerrainDelete;
        public float DurationOutsideBordersDelete;

        //Обратные переходы в статус DRAG
        public float DurationBackToDrag;
        public float DurationToDrag;

        public Color ColorDrop;
        public Color ColorCraft;
        public Color ColorDelete;
    }
}
