/*
 * Lists menu section states with explicit values 0 to 7. MenuStateToColorValueConverter compares
 * binding parameters with these member names.
 */
namespace MinoNia.App.Core.Domain
{
    public enum MenuStates
    {
        Collapsed = 0,
        MainSection = 1,
        SearchSection = 2,
        QuickFirstSection = 3,
        QuickSecondSection = 4,
        QuickThirdSection = 5,
        ComboSection = 6,
        ActionsSection = 7
    }
}
