/*
 * Pairs an agent modifier with an amount; a new instance uses Damage with an amount of 1.
 */
namespace ExtraSettings.ConfigFiles
{
    public class BoosterEffectsConfig
    {
        public AgentModifier ModifierType { get; set; }
        public float Amount { get; set; }

        public BoosterEffectsConfig()
        {
            ModifierType = AgentModifier.Damage;
            Amount = 1;
        }
    }
}
