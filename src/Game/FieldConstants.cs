namespace Game
{
    /// <summary>
    /// Константы программы управления фишками и подложками.
    /// </summary>
    public static class FieldConstants
    {
        /// <summary>
        /// A compile-time true, so code branching on it keeps only the true branch.
        /// </summary>
        public const bool UNIQUE_FILL = true;
    }
}
