/*
 * Adds no behavior of its own; all color handling comes from MvxViewColorBinding through the view
 * passed in.
 */
using Android.Views;
using MvvmCross.Plugin.Color.Platforms.Android.Binders;
using MvvmCross.Plugin.Color.Platforms.Android.BindingTargets;

namespace MinoNia.App.CustomBindings
{
    public class ClickableToOpacity : MvxViewColorBinding
    {
        public ClickableToOpacity(View view) : base(view)
        {
        }
    }
}
