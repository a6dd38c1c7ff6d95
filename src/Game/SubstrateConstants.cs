namespace Game
{
    /// <summary>
    /// Константы подложки.
    /// </summary>
    public static class SubstrateConstants
    {
        /// <summary>
        /// Seconds for substrate creation, the same 0.5 as chip creation.
        /// </summary>
        public const float ANIMATION_SUBSTRATE_CREATE_DURATION = 0.5f;
    }
}
