/*
 * Lists menu availability states, implicitly 0 to 3. NotAvailible comes first, so it is the
 * default.
 */
namespace MinoNia.Shared.Enums
{
    public enum MenuState
    {
        NotAvailible,
        Updating,
        Availible,
        Empty
    }
}
