/*
 * Lets the user edit the amount of the current order item with an on-screen keypad in a dialog
 * hosted by the Order view. Digit and separator keys go through Pressed, backspace through
 * PressedBackspaceKey, and the plus and minus keys step the value by one. Each candidate text is
 * checked by UpdateValue, which either clears warnings and marks the input valid or shows a red
 * minimum or maximum warning in the subtitle. The view model's FirstTime flag decides whether the
 * next key replaces the shown value or appends to it. OK stores the amount only after an accepted
 * edit with a nonzero value; otherwise, and on cancel or remove, the dialog just closes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Extensions;
using MinoNia.App.Views.Fragments.BasedOnMainActivity;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Serilog;
using Microsoft.AppCenter.Crashes;

namespace MinoNia.App.Views.Dialogs
{
    [MvxDialogFragmentPresentation(FragmentHostViewType = typeof(Order), AddToBackStack = true)]
    [Register(nameof(AmountFragment))]
    public class AmountFragment : MvxDialogFragment<Amount>
    {
        private Button? _amountBKey0;
        private Button? _amountBKey1;
        private Button? _amountBKey2;
        private Button? _amountBKey3;
        private Button? _amountBKey4;
        private Button? _amountBKey5;
        private Button? _amountBKey6;
        private Button? _amountBKey7;
        private Button? _amountBKey8;
        private Button? _amountBKey9;
        private Button? _amountBKeyComma;
        private TextView? _amountBKeyDecrease;
        private Button? _amountBKeyDel;
        private TextView? _amountBKeyIncrease;
        private ImageButton? _amountBKeyOk;
        private ImageButton? _amountBKeyRemove;
        private TextView? _subtitle;
        private TextView? _title;
        /// <summary>
        /// Starts false and becomes true only in HideWarnings, which runs after every accepted
        /// value; the warning methods never reset it.
        /// </summary>
        private bool _valid;
        private TextView? _value;
        private View? _view;
        
        /// <summary>
        /// Separator of the current culture; it labels the comma key and is what Pressed looks for,
        /// so typing and decimal parsing follow the same culture.
        /// </summary>
        private readonly string _dot = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        /// <summary>
        /// Most digits the typed text may hold, separator not counted; Pressed and
        /// PressedBackspaceKey both enforce it.
        /// </summary>
        private readonly int MAX_LENGHT = 6;

        public AmountFragment()
        {
            // Both constructors keep the instance across configuration changes; the second is the
            // one the runtime uses to wrap an existing Java object.
            RetainInstance = true;
        }

        public AmountFragment(IntPtr intPtr, Android.Runtime.JniHandleOwnership jniHandleOwnership) : base(intPtr,
            jniHandleOwnership)
        {
            RetainInstance = true;
        }

        public override void OnResume()
        {
            // The dialog width is the screen width divided by 1.25, so a 1080-pixel screen gives
            // 864 pixels.
            var widthPixels = (int)(Resources.DisplayMetrics.WidthPixels / 1.25);
            var attributes = Dialog.Window.Attributes;
            attributes.Width = widthPixels;
            Dialog.Window.Attributes = attributes;
            
            // Removing before adding keeps exactly one cancel handler although OnResume runs on
            // every resume; cancelling closes through the view model without saving.
            Dialog.CancelEvent -= DialogOnCancelEvent;
            Dialog.CancelEvent += DialogOnCancelEvent;
            
            base.OnResume();
        }

        private void DialogOnCancelEvent(object? sender, EventArgs e)
        {
            ViewModel.CloseCommand.Execute();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.dialog_amount, null);
            InitAmoutKeyboard();

            return _view;
        }

        private void InitAmoutKeyboard()
        {
            // Init sum details

            _value = _view.FindViewById<TextView>(Resource.Id.amountBKeyValue);
            _title = _view.FindViewById<TextView>(Resource.Id.amountBKeyTitle);
            _title.Text = Translate.quantity;
            _subtitle = _view.FindViewById<TextView>(Resource.Id.amountBKeySubTitle);

            _amountBKeyRemove = _view.FindViewById<ImageButton>(Resource.Id.amountBKeyRemove);
            _amountBKeyRemove.Click += AmountBKeyRemoveOnClick;

            _amountBKeyDecrease = _view.FindViewById<TextView>(Resource.Id.amountBKeyDecrease);
            _amountBKeyDecrease.Click += AmountBKeyDecreaseOnClick;

            _amountBKeyIncrease = _view.FindViewById<TextView>(Resource.Id.amountBKeyIncrease);
            _amountBKeyIncrease.Click += AmountBKeyIncreaseOnClick;

            _amountBKey0 = _view.FindViewById<Button>(Resource.Id.amountBKey0);
            _amountBKey0.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey1 = _view.FindViewById<Button>(Resource.Id.amountBKey1);
            _amountBKey1.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey2 = _view.FindViewById<Button>(Resource.Id.amountBKey2);
            _amountBKey2.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey3 = _view.FindViewById<Button>(Resource.Id.amountBKey3);
            _amountBKey3.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey4 = _view.FindViewById<Button>(Resource.Id.amountBKey4);
            _amountBKey4.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey5 = _view.FindViewById<Button>(Resource.Id.amountBKey5);
            _amountBKey5.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey6 = _view.FindViewById<Button>(Resource.Id.amountBKey6);
            _amountBKey6.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey7 = _view.FindViewById<Button>(Resource.Id.amountBKey7);
            _amountBKey7.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey8 = _view.FindViewById<Button>(Resource.Id.amountBKey8);
            _amountBKey8.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKey9 = _view.FindViewById<Button>(Resource.Id.amountBKey9);
            _amountBKey9.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);
            _amountBKeyComma = _view.FindViewById<Button>(Resource.Id.amountBKeyComma);
            _amountBKeyComma.Text = _dot;
            _amountBKeyComma.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);

            _amountBKeyDel = _view.FindViewById<Button>(Resource.Id.amountBKeyDel);
            _amountBKeyDel.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);

            _amountBKey0.Click += AmountBKeyOnClick;
            _amountBKey1.Click += AmountBKeyOnClick;
            _amountBKey2.Click += AmountBKeyOnClick;
            _amountBKey3.Click += AmountBKeyOnClick;
            _amountBKey4.Click += AmountBKeyOnClick;
            _amountBKey5.Click += AmountBKeyOnClick;
            _amountBKey6.Click += AmountBKeyOnClick;
            _amountBKey7.Click += AmountBKeyOnClick;
            _amountBKey8.Click += AmountBKeyOnClick;
            _amountBKey9.Click += AmountBKeyOnClick;
            _amountBKeyComma.Click += AmountBKeyCommaOnClick;
            _amountBKeyDel.Click += AmountBKeyDelOnClick;

            // Init ok
            _amountBKeyOk = _view.FindViewById<ImageButton>(Resource.Id.buttonOkAmout);
            _amountBKeyOk.Click += AmountBKeyOkOnClick;

            // The first digit typed replaces the shown amount instead of being appended to it.
            ViewModel.FirstTime = true;
            // Trailing zeros are trimmed only when the text has the separator, so 2.500 shows as
            // 2.5 and 3.000 as 3, while 30 stays 30.
            _value.Text = ViewModel.CurrentOrderItem?.Amount.ToString()
                .Contains(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) == true
                ? ViewModel.CurrentOrderItem?.Amount.ToString().TrimEnd('0').TrimEnd('.').TrimEnd(',')
                : ViewModel.CurrentOrderItem?.Amount.ToString();

            _subtitle.Text = ViewModel.CurrentOrderItem?.Name;
        }

        private void AmountBKeyIncreaseOnClick(object? sender, EventArgs eventArgs)
        {
            try
            {
                // Zeros are cut only after a separator so a whole value like 10 keeps its zero; a
                // dangling '.' or ',' is then dropped, so 2.50 parses as 2.5.
                var text = _value.Text.Contains(_dot) ? _value.Text.TrimEnd('0') : _value.Text;
                var value = decimal.Parse(text.TrimEnd('.').TrimEnd(','));
                // The next digit key will replace the stepped value rather than extend it.
                ViewModel.FirstTime = true;

                // Values below 999 go up by one, for example 2.5 to 3.5; from 999 upward only the
                // maximum warning appears.
                if (value < 999)
                {
                    HideWarnings();
                    SendValue(value + 1);
                }
                else
                {
                    ShowMaximumWarning();
                }
            }
            catch (Exception ex)
            {
                // Parse failures are not shown to the user; they are reported together with the
                // text that failed to parse.
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    {"value", _value.Text}
                });
            }
        }

        private void AmountBKeyDecreaseOnClick(object? sender, EventArgs eventArgs)
        {
            try
            {
                var text = _value.Text.Contains(_dot) ? _value.Text.TrimEnd('0') : _value.Text;
                var value = decimal.Parse(text.TrimEnd('.').TrimEnd(',')
                    .TrimEnd(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray()));

                ViewModel.FirstTime = true;

                // Only values above 1 step down, so 1.5 becomes 0.5, while 1 or 0.5 shows the
                // minimum warning instead.
                if (value > 1)
                {
                    HideWarnings();
                    SendValue(value - 1);
                }
                else
                {
                    ShowMinimumWarning();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    {"value", _value.Text}
                });
            }
        }

        private void AmountBKeyOkOnClick(object? sender, EventArgs eventArgs)
        {
            // Without an accepted edit, or with a shown value of zero, the dialog closes and the
            // item's amount stays as it was.
            if (_valid && Convert.ToDecimal(_value.Text) != 0)
            {
                ViewModel.CurrentOrderItem!.Amount = Convert.ToDecimal(_value.Text);
                ViewModel.CloseCommand.Execute();
                ViewModel.CurrentOrderItem.UpdateGuests();
            }
            else
            {
                ViewModel.CloseCommand.Execute();
            }
        }

        private void AmountBKeyRemoveOnClick(object? sender, EventArgs eventArgs)
        {
            // Remove deletes the whole item from the order, not just the typed digits, and then
            // closes.
            ViewModel.CurrentOrderItem!.Delete();
            ViewModel.CloseCommand.Execute();
        }

        private void AmountBKeyDelOnClick(object? sender, EventArgs eventArgs)
        {
            PressedBackspaceKey();
        }

        private void AmountBKeyCommaOnClick(object? sender, EventArgs eventArgs)
        {
            var button = sender as Button;
            Log.Information("[AmountDialog] - AmountButton clicked.");
            Pressed(button!.Text);
        }

        private void AmountBKeyOnClick(object? sender, EventArgs eventArgs)
        {
            var button = sender as Button;
            Pressed(button?.Text);
            // UpdateGuests runs after every digit key, although the amount itself is stored only
            // when OK is pressed.
            ViewModel.CurrentOrderItem!.UpdateGuests();
        }

        /// <summary>
        /// Drops the last character and keeps the shorter text only if UpdateValue accepts it; with
        /// one character left, the value resets to 1 and the next digit replaces it.
        /// </summary>
        public void PressedBackspaceKey()
        {
            var strValue = _value.Text;
            if (strValue.Length > 1)
            {
                var temp = strValue.Substring(0, strValue.Length - 1);
                if (temp.Length <= MAX_LENGHT && UpdateValue(temp))
                {
                    _value.Text = temp;
                }
            }
            else
            {
                _value.Text = "1";
                UpdateValue(1);
                ViewModel.FirstTime = true;
            }
        }

        /// <summary>
        /// Builds a candidate from the shown text and the key and keeps it only if it passes the
        /// digit limits and UpdateValue; a rejected key leaves the display unchanged.
        /// </summary>
        public void Pressed(string key)
        {
            var strValue = _value.Text;
            // On the first key after opening or after a step, the key replaces the value; a
            // separator becomes a zero followed by the separator, so '.' gives '0.'.
            if (ViewModel.FirstTime)
            {
                if (key == _dot)
                {
                    strValue = "0" + _dot;
                }
                else
                {
                    strValue = key;
                }
            }
            else if (strValue == "" && key == _dot)
            {
                strValue = "0" + _dot;
            }
            else if (strValue[^1] == _dot[0] && key == _dot)
            {
            }
            else if (strValue.Contains(_dot) && key == _dot)
            {
            }
            else
            {
                // A second separator, right after the first or later, hits the empty branches
                // above and is ignored; any other key is appended, so 1.2 plus 5 becomes 1.25.
                strValue += key;
            }

            // Only one zero is removed, and a zero followed by the separator is left alone so 0.5
            // survives.
            if (strValue.Length > 1 && strValue[0] == '0' && strValue[1] != _dot[0])
            {
                // При попытке вывести цифру 01 - появляется только 1
                strValue = strValue.Substring(1, strValue.Length - 1);
            }

            // At most six digits in all: 123.456 passes with six, while 1234.56 also has six but
            // fails the part check below.
            var check = strValue.Replace(_dot, "").Length <= MAX_LENGHT;

            // Если присутствует точка ограничиваем длину дробной части
            if (strValue.Contains(_dot))
            {
                // Each side of the separator is held to three digits, so the whole part stays at
                // most 999 and 1.2345 is refused.
                foreach (var s in strValue.Split(_dot[0]))
                    if (s.Length > 3)
                        check = false;
            }

            if (check && UpdateValue(strValue))
            {
                // The raw text, not the formatted one SendValue wrote, stays shown, so trailing
                // zeros like 1.50 remain while typing.
                _value.Text = strValue;
                ViewModel.FirstTime = false;
            }
        }

        private void UpdateValue(decimal value)
        {
            if (value <= 999)
            {
                HideWarnings();
                SendValue(value);
            }
        }

        /// <summary>
        /// Marks the input valid and restores the subtitle to the item name in its normal colour,
        /// undoing either warning.
        /// </summary>
        public void HideWarnings()
        {
            _valid = true;
            _subtitle.Text = ViewModel.CurrentOrderItem.Name;
            _subtitle.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.black_20));
        }

        private void SendValue(decimal value)
        {
            // Zero is never written, so a typed 0 or 0. stays as the caller sets it; other values
            // drop trailing zeros after a separator, so 4.50 shows 4.5.
            if (value != 0) _value.Text = value.ToString().Contains(_dot)
                ? value.ToString().TrimEnd('0').TrimEnd('.').TrimEnd(',')
                : value.ToString();
        }

        private bool UpdateValue(string value)
        {
            // TryParse follows the current culture, as _dot does; an unparsable text leaves result
            // false and temp zero.
            var result = decimal.TryParse(value, out var temp);

            // Ограничение на максимально значение номинала
            if (temp > 999999 / 1000m)
            {
                ShowMaximumWarning();
                result = false;
            }

            // Ограничение на минимально значение номинала
            if (value.Length > 4 && temp < 1 / 1000m)
            {
                ShowMinimumWarning();
                result = false;
            }

            if (value == "00")
            {
                result = false;
            }

            // On acceptance warnings are cleared and the value is formatted into the display;
            // callers then decide whether to overwrite it with their own text.
            if (result)
            {
                HideWarnings();
                SendValue(temp);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Warnings only recolour and reword the subtitle; they neither clear the valid flag nor
        /// change the shown value.
        /// </summary>
        public void ShowMinimumWarning()
        {
            _subtitle.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.red_03));
            _subtitle.Text = $"{Translate.min} {Translate.text_amount_minimum_warning.ToUpper()}";
        }

        public void ShowMaximumWarning()
        {
            _subtitle.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.red_03));
            _subtitle.Text = $"{Translate.masx} {Translate.text_amount_maximum_warning.ToUpper()}";
        }
    }
}
