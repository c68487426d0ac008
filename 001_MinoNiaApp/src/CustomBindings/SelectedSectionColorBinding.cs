/*
 * Sealed view color binding that adds nothing beyond its constructor; all color setting comes from
 * MvxViewColorBinding.
 */
using Android.Views;
using MvvmCross.Plugin.Color.Platforms.Android.Binders;
using MvvmCross.Plugin.Color.Platforms.Android.BindingTargets;

namespace MinoNia.App.CustomBindings
{
    public sealed class SelectedSectionColorBinding : MvxViewColorBinding
    {
        public SelectedSectionColorBinding(View view) : base(view)
        {
        }
    }
}
