/*
 * Shows a decimal amount in a TextView without trailing fractional zeros, and shrinks the font
 * when the shown text is long.
 */
using System;
using System.Linq;
using Android.Util;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace MinoNia.App.CustomBindings
{
    public class AmountWithTextSizeBinding:MvxAndroidTargetBinding
    {
        private readonly TextView _textView;

        public AmountWithTextSizeBinding(TextView textView):base(textView)
        {
            _textView = textView;
        }
        public override Type TargetType => typeof(decimal);
        protected override void SetValueImpl(object target, object value)
        {
            // The value is round-tripped through its string and parsed with the current culture,
            // so any bound type whose text parses as a decimal is accepted.
            var convertedValue = Decimal.Parse(value.ToString());

            // Trimming runs only when the text contains the culture's decimal separator. For
            // example, 12.500 becomes 12.5 and 3.00 becomes 3, while 100 stays 100 instead of
            // losing its zeros.
            _textView.Text = !convertedValue.ToString().Any(c => c.ToString()==
                                                                 System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)? 
                convertedValue.ToString():convertedValue.ToString().TrimEnd('0').TrimEnd('.').TrimEnd(',')
                    .TrimEnd(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray());
            // Length is taken from the shown string, so 12.500 (shown as 12.5) gets 17sp and
            // 12345.5 gets 13sp.
            _textView.SetTextSize(ComplexUnitType.Sp,_textView.Text.Length>=6? 13:17);
        }
    }
}
