/*
 * Chooses a drawable resource name for the guest badge. A checked-in guest gets the white check-in
 * icon name; otherwise the gray person icon name is returned.
 */
using System;
using MvvmCross.IoC;
using MvvmCross.Converters;
using System.Globalization;
using MinoNia.Shared.Enums;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using Xamarin.Essentials;


namespace MinoNia.App.Converters
{
    public class OrderShortGuestImageValueConverter : MvxValueConverter<bool,string>
    {
        protected override string Convert(bool guestCheckined, Type targetType, object parameter, CultureInfo culture)
        {
            if (guestCheckined == true)
                return "round_how_to_reg_white_24";
            return "ic_person_gray";
        }
    }
}
