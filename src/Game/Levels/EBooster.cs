/*
 * Three booster members whose names equal the BoosterConstants id strings.
 */
namespace Game.Levels
{
    public enum EBooster
    {
        firstBooster,
        secondBooster,
        thirdBooster
    }
}
