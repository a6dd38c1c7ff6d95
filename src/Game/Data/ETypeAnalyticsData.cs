/*
 * Two analytics data kinds with implicit values 0 and 1; reordering changes them.
 */
namespace Game.Data
{
    public enum ETypeAnalyticsData
    {
        CurentLevelNum,
        LastCompleteLevel
    }
}
