/*
 * Maps an element type and temper to a reaction sound, and a temper to speech-bubble prefabs,
 * alongside a shared reaction cooldown.
 */
using System.Linq;
using DRARITEC.Audio;
using DRARITEC.Cubes.Config;
using DRARITEC.Generic.Extensions;
using DRARITEC.UI.Panel;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Serialization;

namespace DRARITEC.Cubes.Config
{
    public class ConfigReactions : ScriptableObject
    {
        public float ReactionCooldown;
        
        public System.Collections.Generic.List<ReactionSound> ReactionSounds = new System.Collections.Generic.List<ReactionSound>();
        public System.Collections.Generic.List<ReactionBubble> ReactionBubbles = new System.Collections.Generic.List<ReactionBubble>();

        public Sound GetReactionSound(ElementTypes elementType, Tempers temper)
        {
            // SingleOrDefault throws InvalidOperationException when two entries share the same
            // element type and temper. No matching entry gives Sound.None.
            var result = ReactionSounds.SingleOrDefault(sr => sr.ElementType == elementType && sr.Temper == temper);
            return result == null ? Sound.None : result.Sound;
        }

        public GameObject GetReactionBubblePrefab(Tempers temper)
        {

            // Entries without a prefab are dropped first, so a temper that has only empty entries
            // returns null. Otherwise RandomElement picks one of the remaining prefabs.
            var prefabs = ReactionBubbles.Where(rb => rb.Temper == temper && rb.PrefabBubble != null).ToArray();
            return !prefabs.Any() ? null : prefabs.RandomElement().PrefabBubble;
        }
    }

    [System.Serializable]
    public class ReactionBubble
    {
        public Tempers Temper;
        public GameObject PrefabBubble;
    }

    [System.Serializable]
    public class ReactionSound
    {
        public ElementTypes ElementType;
        public Tempers Temper;

        public Sound Sound = Sound.None;
    }
}
