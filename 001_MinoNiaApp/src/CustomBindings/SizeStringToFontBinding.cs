/*
 * Switches a TextView between Roboto Regular and Roboto Bold from a bool. Each font is loaded from
 * the app's assets once and then reused.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace MinoNia.App.CustomBindings
{
    public class SizeStringToFontBinding:MvxAndroidTargetBinding
    {
        private readonly TextView _textView;
        public SizeStringToFontBinding(TextView textView):base(textView)
        {
            _textView = textView;
        }
        
        public override Type TargetType => typeof(bool);

        /// <summary>
        /// The cache is static, so all instances share one Typeface per asset file for the life of
        /// the process. It holds at most two entries.
        /// </summary>
        private static readonly Dictionary<string, Typeface> _cache = new Dictionary<string, Typeface>();

        /// <summary>
        /// SetValue repeats SetValueImpl's steps directly, so the font is applied whichever of the
        /// two the binding engine calls.
        /// </summary>
        public override void SetValue(object value)
        {
            var boolValue = Convert.ToBoolean(value);
            var file = "Roboto-Regular";
            if (boolValue) file = "Roboto-Bold";

            // The names set above never end in .ttf, so the extension is always appended. For
            // example, Roboto-Bold becomes Roboto-Bold.ttf.
            if (!file.EndsWith(".ttf")) {
                file += ".ttf";
            }

            if (!_cache.ContainsKey(file)) {
                _cache[file] = Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, file);
            }

            _textView.SetTypeface(_cache[file], TypefaceStyle.Normal);
           
        }

        protected override void SetValueImpl(object target, object value)
        {
            var boolValue = Convert.ToBoolean(value);
            var file = "Roboto-Regular";
            if (boolValue) file = "Roboto-Bold";

            if (!file.EndsWith(".ttf")) {
                file += ".ttf";
            }

            if (!_cache.ContainsKey(file)) {
                _cache[file] = Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, file);
            }

            _textView.SetTypeface(_cache[file], TypefaceStyle.Normal);
        }
        
    }
}
