/*
 * Turns an items-are-ready push into notifications and, when the app has focus, into UI updates.
 * The payload's msg value is split into a table number and a text. If the open order screen shows
 * that table, matching items in the recycler view's source move from CookingStarted to
 * CookingCompleted, and an open orders list is refreshed. Focus then picks the output: a short
 * in-app notice on Android O and later, or a table notification plus, from Android N, a per-table
 * group summary. Exceptions propagate to MessagingService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Firebase.Messaging;
using MinoNia.App.Core;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.App.Views;
using MinoNia.Shared.Enums;
using Microsoft.AppCenter.Crashes;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.Platforms.Android.Views;
using Serilog;
using Xamarin.Essentials;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using Regex = System.Text.RegularExpressions.Regex;
using TaskStackBuilder = Android.App.TaskStackBuilder;
using TextView = Android.Widget.TextView;
using Uri = Android.Net.Uri;

namespace MinoNia.App.PlatformSpecific.FirebaseCloudMessaging
{
    class ItemsAreReadyNotification : INotification
    {
        readonly RemoteMessage _message;

        internal ItemsAreReadyNotification(RemoteMessage message)
        {
            _message = message;
        }

        public void Execute(NotificationManager notificationManager)
        {
            // Expects "number:text". For example, "12:Soup" gives table 12 and title "Soup", while
            // "12:Soup:hot" still gives title "Soup". A msg without ':' throws at msgText[1].
            var msg = _message.Data[@"msg"].ToString();
            var msgText = msg.Split(':');
            var title = msgText[1];

            // A non-numeric first part logs the raw msg and throws, so no notification is shown.
            if (!int.TryParse(msgText[0], out var number))
            {
                Log.Warning("Unable to parse 'msg' text. Raw Value: {value}", msg);

                throw new InvalidOperationException("Unable to show notification. Notificaion payload is invalid.");
            }

            var isSoundEnabled = true;
            var isNotificationForCurrentTable = false;

            var curActivity = Platform.CurrentActivity;

            // A focused window means the app is in front, so sound is turned off and the on-screen
            // data may be updated.
            if (curActivity is { HasWindowFocus: true })
            {
                isSoundEnabled = false;
                if (curActivity.GetType() == typeof(MainActivity))
                {
                    var curFragment = ((FragmentActivity)curActivity).SupportFragmentManager
                        .FindFragmentById(Resource.Id.content_frame);
                    if (curFragment.GetType() == typeof(Views.Fragments.BasedOnMainActivity.Order))
                    {
                        // The table comes from the label with all non-digits stripped, so "Table
                        // 12" gives 12. A label with no digits makes Convert.ToInt32 throw.
                        var curTable = Convert.ToInt32(Regex.Replace(
                            curActivity.FindViewById<TextView>(Resource.Id.tv_orderreal_table).Text, "[^0-9]",
                            ""));

                        if (number == curTable)
                        {
                            isNotificationForCurrentTable = true;

                            var items = ((MvxAdvancedExpandableRecyclerView)curActivity.FindViewById<RecyclerView>(
                                Resource.Id.rvList)).AdvancedRecyclerViewAdapter.ItemsSource as
                                IEnumerable<OrderGuestItemVm>;

                            // A title containing "... +" marks every CookingStarted item of every
                            // guest as completed. Any other title marks only the first
                            // CookingStarted item whose Name equals it exactly.
                            if (title.Contains("... +"))
                            {
                                foreach (var guest in items)
                                    for (byte i = 0; i < guest.Items.Count; i++)
                                        if (guest.Items[i].Status == OrderItemStatusInternal.CookingStarted)
                                            guest.Items[i].Status = OrderItemStatusInternal.CookingCompleted;
                            }
                            else
                            {
                                foreach (var guest in items)
                                {
                                    var isMarked = false;

                                    for (byte i = 0; i < guest.Items.Count; i++)
                                        if (guest.Items[i].Name == title &&
                                            guest.Items[i].Status == OrderItemStatusInternal.CookingStarted)
                                        {
                                            guest.Items[i].Status = OrderItemStatusInternal.CookingCompleted;
                                            isMarked = true;
                                            break;
                                        }

                                    // Leaves the outer loop after the first match, so at most one
                                    // item across all guests changes.
                                    if (isMarked)
                                        break;
                                }
                            }
                        }
                    }

                    // The orders list is refreshed without awaiting the command.
                    if (curFragment.GetType() == typeof(Views.Fragments.BasedOnMainActivity.Orders) &&
                        ((MainActivity)curActivity).IsVisible)
                        ((Views.Fragments.BasedOnMainActivity.Orders)curFragment).ViewModel.RefreshCommand
                            .ExecuteAsync();
                }
            }

            // Tapping opens SplashScreen; request code 0 means all these notifications share one
            // PendingIntent.
            var intent = new Intent(Platform.AppContext, typeof(SplashScreen));
            var pendingIntent = PendingIntent.GetActivity(
                Platform.AppContext,
                0,
                intent,
                PendingIntentFlags.UpdateCurrent);

            NotificationCompat.Builder builderGroup = null;

            // Group summaries exist only from Android N. The group key is the table number, so
            // notifications for the same table bundle together.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                builderGroup = new NotificationCompat.Builder(Platform.AppContext, Constants.EXTERNAL_CHANNEL)
                    .SetContentIntent(pendingIntent)
                    .SetAutoCancel(true)
                    .SetColor((int)Color.Red)
                    .SetColorized(true)
                    .SetLargeIcon(BitmapFactory.DecodeResource(Platform.AppContext.Resources,
                        Resource.Drawable.iconex))
                    .SetLights((int)Color.Red, 1000, 1000)
                    .SetSmallIcon(Resource.Drawable.iconiintra)
                    .SetBadgeIconType(NotificationCompat.BadgeIconLarge)
                    .SetGroup(number.ToString())
                    .SetGroupSummary(true);

                builderGroup.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification));
            }
            NotificationCompat.Builder builder = new NotificationCompat.Builder(Platform.AppContext, Constants.EXTERNAL_CHANNEL)
                .SetContentIntent(pendingIntent)
                .SetAutoCancel(true)
                .SetSmallIcon(Resource.Drawable.iconiintra)
                .SetPriority(NotificationCompat.PriorityHigh)
                .SetContentTitle($"{Translate.table} {number}")
                .SetContentText(title)
                .SetColor((int)Color.Red)
                .SetColorized(true);
            // Children join the group only when a summary is built. GroupAlertSummary lets only
            // the summary alert.
            if (builderGroup != null)
            {
                builder.SetGroup(number.ToString())
                    .SetGroupAlertBehavior(NotificationCompat.GroupAlertSummary);
            }

            if (!isSoundEnabled)
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    // On Android O and later, with the app focused, only a notice on the silent
                    // in-app channel is shown, timing out after 3000 ms. Its fixed id makes each
                    // new notice replace the last. The method returns here, so no table
                    // notification or summary is posted.
                    var shownInAppNotification = new NotificationCompat.Builder(Platform.AppContext, Constants.INAPP_CHANNEL)
                        .SetAutoCancel(true)
                        .SetContentInfo("Try text")
                        .SetTimeoutAfter(3000)
                        .SetColor((int)Color.Red)
                        .SetColorized(true)
                        .SetContentTitle($"{Translate.table} {number}")
                        .SetContentText(title)
                        .SetLights((int)Color.Red, 1000, 1000)
                        .SetSmallIcon(Resource.Drawable.iconiintra);

                    if (isNotificationForCurrentTable)
                    {
                        // For the table already open, the title becomes the current_table text
                        // instead of the table number.
                        shownInAppNotification.SetContentTitle(Translate.current_table);
                    }

                    notificationManager.Notify(649871256, shownInAppNotification.Build());

                    return;
                }

                // Before Android O, with the app focused, the summary loses its sound and alerting
                // moves to the children, which have no defaults set.
                builderGroup?.SetSound(null);

                builderGroup?.SetGroupAlertBehavior(NotificationCompat.GroupAlertChildren);
            }
            else
            {
                // With the app not focused, the table notification uses the default sound,
                // vibration and lights.
                builder.SetDefaults((int)NotificationDefaults.All);
            }

            // Each table notification gets a random id, so they accumulate. The summary's id is
            // the table number, so each table keeps one summary, replaced by later pushes.
            notificationManager.Notify(new Random().Next(), builder.Build());

            if (builderGroup != null)
            {
                notificationManager.Notify(number, builderGroup.Build());
            }
        }
    }
}
