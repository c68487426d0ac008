/*
 * List item view for a modifier row. It inflates its template through the base class, then looks
 * up the count and name text views and gives them Roboto Light and Roboto Medium typefaces.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using MinoNia.App.Extensions;
using MvvmCross.Platforms.Android.Binding.Views;
using Resource = MinoNia.App.Resource;

namespace MinoNia.App.Views.Custom
{
    public class ModifierMvxListItemView : MvxListItemView
    {
        public TextView CurrentCount;
        public TextView MaxCount;
        public TextView MinCount;
        public TextView Title;

        public ModifierMvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder,
            object dataContext, int templateId) : base(context, layoutInflaterHolder, dataContext, null, templateId)
        {
            // The template must contain tv_modifier_count and tv_modifier_name, because the
            // lookups are used without null checks.
            CurrentCount = Content.FindViewById<TextView>(Resource.Id.tv_modifier_count);
            CurrentCount.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Light], TypefaceStyle.Normal);

            Title = Content.FindViewById<TextView>(Resource.Id.tv_modifier_name);
            Title.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Medium], TypefaceStyle.Normal);
        }
    }
}
