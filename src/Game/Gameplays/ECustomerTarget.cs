/*
 * Five customer targets, four chip kinds plus FluidSubstrate, with explicit values.
 */
namespace Game.Gameplays
{
    public enum ECustomerTarget
    {
        SimpleChip = 1024,
        VesselChip = 2048,
        SplashChip = 3072,
        NeighborChip = 4096,
        FluidSubstrate = 8192
    }
}
