/*
 * Status effect sources, counting up implicitly from Basic at 0.
 */
namespace Retro
{
    public enum StatusEffectSource
    {
        Invalid = -1,

        Basic = 0,

        Damage,
        MinotaurCharge,
        Slime,
        Web,
        SpiderLeap,
        Spiderling,
        Ice,
        MinotaurCrack,
        YetiIceBlock,
        Ink,
        VolcanoBoulder,
        VolcanoFallingBlock,
        DragonRoar,

        /// <summary>
        /// Equals 14, the number of sources from Basic to DragonRoar, only while new sources are
        /// added above it.
        /// </summary>
        NumSources
    }
}
