/*
 * Three booster behaviours with explicit values, so reordering members keeps them.
 */
namespace Game.Boosters
{
    public enum EBoosterBehavior
    {
        CrossBlast = 1024,
        TwoMagnetChips = 2048,
        UltraBlast = 3072
    }
}
