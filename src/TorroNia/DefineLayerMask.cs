/*
 * Gathers Unity layer and sorting-layer names with their numeric ids, builds physics layer masks
 * from them, and hands out rising sorting-order counters.
 */
using UnityEngine;

namespace TorroNia
{
    public class DefineLayerMask
    {
        public static string Terrain = "Terrain";
        public static string Effect = "Effect";
        public static string Player = "Player";
        public static string Construction = "Construction";
        public static string Obstacle = "Obstacle";
        public static string MouseNoClick = "MouseNoClick";
        public static string Entity = "Entity";

        /// <summary>
        /// These ids are resolved once, when the class is first used; LayerMask.NameToLayer gives
        /// -1 for a name not defined in the project.
        /// </summary>
        public static int IntTerrain = LayerMask.NameToLayer(Terrain);
        public static int IntEffect = LayerMask.NameToLayer(Effect);
        public static int IntPlayer = LayerMask.NameToLayer(Player);
        public static int IntConstruction = LayerMask.NameToLayer(Construction);
        public static int IntObstacle = LayerMask.NameToLayer(Obstacle);
        public static int IntMouseNoClick = LayerMask.NameToLayer(MouseNoClick);
        public static int IntEntity = LayerMask.NameToLayer(Entity);


        /// <summary>
        /// Each mask is rebuilt on every read by setting bit 1 &lt;&lt; layer for each name; with
        /// Player on layer 8 and Terrain on layer 9, those two bits give 256 | 512 = 768.
        /// </summary>
        public static int PlayerTerrainConstruction => 1 << LayerMask.NameToLayer(Player) | 1 << LayerMask.NameToLayer(Terrain) | 1 << LayerMask.NameToLayer(Construction);
        public static int PlayerTerrainConstructionUIEntity => 1 << LayerMask.NameToLayer(Player) | 1 << LayerMask.NameToLayer(Terrain) | 1 << LayerMask.NameToLayer(Construction) | 1 << LayerMask.NameToLayer("UI")| 1 << LayerMask.NameToLayer(Entity);
        public static int ConstructionObstacle => 1 << LayerMask.NameToLayer(Construction)| 1 << LayerMask.NameToLayer(Obstacle);
        public static int EffectPlayer => 1 << LayerMask.NameToLayer(Effect)| 1 << LayerMask.NameToLayer(Player);
    }

    public class DefineSortLayer
    {

        public static string Terrain = "Terrain";
        public static string Entity = "Entity";
        public static string Effect = "Effect";

        static int entitySortingId = 0;
        static int terrainSortingId = 0;
        static int effectSortingId = 0;

        public static int IntEntity = SortingLayer.NameToID(Entity);
        public static int IntTerrain = SortingLayer.NameToID(Terrain);
        public static int IntEffect = SortingLayer.NameToID(Effect);

        /// <summary>
        /// Each read pre-increments a shared static counter, so the first read returns 1 and the
        /// next returns 2; the three counters advance independently of each other.
        /// </summary>
        public static int EntitySortingId => ++entitySortingId;
        public static int TerrainSortingId => ++terrainSortingId;
        public static int EffectSortingId => ++effectSortingId;
    }
}
