/*
 * Lists the panel modes Menu, Hints and Combo, implicitly numbered 0 to 2.
 */
namespace MinoNia.App.Core.Domain
{
    public enum MenuPanelState
    {
        Menu,
        Hints,
        Combo
    }
}
