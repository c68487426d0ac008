/*
 * Adds view helpers. One colours and bolds given substrings of a TextView's current text. The
 * other sets a view's visibility and, when the view is a ViewStub being shown, first inflates it
 * under the activity's MvvmCross binding context so bindings in the inflated layout attach to that
 * activity.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using AEnum = Java.Lang.Enum;

namespace MinoNia.App.Extensions
{
    public static class ViewExtensions
    {
        public static void SetBlackAndBold(this TextView view, List<string> subtexts, Color color)
        {
            var text = view.Text;

            var spannable = new SpannableString(view.Text);
            
            foreach (var subtext in subtexts)
            {
                // Only the first occurrence of each subtext is styled, and a subtext not found is
                // skipped; for text "Sum: 100" and subtext "100" the index is 5 and the span
                // covers 5 to 8.
                var index = text.IndexOf(subtext);
                if (index != -1)
                {
                    spannable.SetSpan(new ForegroundColorSpan(color), index, index + subtext.Length,
                        SpanTypes.ExclusiveExclusive);
                    spannable.SetSpan(new StyleSpan(TypefaceStyle.Bold), index, index + subtext.Length,
                        SpanTypes.ExclusiveExclusive);
                }
            }
            
            view.SetText(spannable, TextView.BufferType.Spannable);
        }
        
        public static View SetViewStubVisibilityAndInflate(this View view, MvxActivity fragment, ViewStates visibility)
        {
            View inflatedView = null;
            if (view is ViewStub stub && visibility == ViewStates.Visible)
            {
                // Pushing the activity's binding context lets MvvmCross bind views created by this
                // inflation; disposing the registration pops it again.
                using (new MvxBindingContextStackRegistration<IMvxAndroidBindingContext>(fragment.BindingContext))
                {
                    stub.LayoutInflater = fragment.LayoutInflater;
                    inflatedView = stub.Inflate();
                }
            }

            view.Visibility = visibility;

            // Null unless a ViewStub was inflated during this call.
            return inflatedView;
        }
    }
}
