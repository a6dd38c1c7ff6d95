/*
 * Float durations and offsets for showing and hiding panels; all four equal 1f.
 */
namespace Game
{
    /// <summary>
    /// Константы программы управления панелями.
    /// </summary>
    public static class UIConstants
    {
        public const float PANEL_HIDE_DURATION = 1f;
        public const float PANEL_HIDE_OFFSET = 1f;
        public const float PANEL_SHOW_DURATION = 1f;
        public const float PANEL_SHOW_OFFSET = 1f;
    }
}
