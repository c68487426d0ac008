namespace MinoNia.Shared.Enums
{
    /// <summary>
    /// No explicit numbers are given, so Vip is 0 and insertion order fixes every value.
    /// </summary>
    public enum OrderItemCourseInternal
    {
        Vip,
        Default,
        Second,
        Third,
        Fourth,
        /// <summary>
        /// A drink line: the Android UI shows its total instead of a course name, and its time
        /// on the kitchen.
        /// </summary>
        Drink
    }
}
