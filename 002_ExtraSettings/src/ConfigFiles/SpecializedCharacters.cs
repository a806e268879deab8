/*
 * Holds per-character settings keyed by CharacterIndex: a trait list and a block of other stats.
 * The empty constructor leaves NonBoosterEffects and internalName null and internalEnabled false.
 * CharacterTraits starts as an empty list.
 */
using GTFO.API.Utilities;
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class SpecializedCharacters
    {
        public int CharacterIndex { get; set; }

        public string internalName { get; set; }

        public bool internalEnabled { get; set; }

        public bool ChangeNonBoosterEffects { get; set; }

        public List<BoosterEffectsConfig> CharacterTraits = new List<BoosterEffectsConfig>();

        public SpecializedCharactersNonBoosterEffects NonBoosterEffects { get; set; }

        public SpecializedCharacters()
        {
        }
    }
}
