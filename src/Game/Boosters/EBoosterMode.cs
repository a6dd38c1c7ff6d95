/*
 * Booster modes Automatic and Manual, with fixed explicit underlying values.
 */
namespace Game.Boosters
{
    public enum EBoosterMode
    {
        Automatic = 1024,
        Manual = 2048
    }
}
