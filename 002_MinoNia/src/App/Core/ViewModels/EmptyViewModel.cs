/*
 * A view model with no state or behavior of its own.
 */
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels
{
    public class EmptyViewModel : MvxViewModel
    {
    }
}
