/*
 * Declares two members: None, which is 0 and the default, and a second member with value 1.
 */
namespace MinoNia.Shared.Enums
{
    public enum OrderShortInteractiveEnum
    {
        None,
        Sberfood
    }
}
