/*
 * Lists four slider states, implicitly numbered 0 to 3 in declared order.
 */
namespace MinoNia.App.Core.Domain
{
    public enum CompaundSliderState
    {
        Primary,
        Additives,
        Left,
        Right
    }
}
