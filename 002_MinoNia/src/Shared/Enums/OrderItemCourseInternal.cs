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
        Fourth
    }
}
