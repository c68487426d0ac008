/*
 * Shows the payment screen for an order and starts payment when the pay button is tapped. PayClick
 * looks in the view model's payments for bank-card items with a positive sum whose name contains
 * tap2go. If there are any, a Tap2go receiver is registered and an external app is asked to take
 * their combined sum; otherwise the order is paid directly through PayOrderCommand. The receiver
 * listens for that app's result broadcast and then either runs PayOrderCommand or shows an alert
 * with the returned data. A new receiver replaces the previous one on each tap, and OnDestroy
 * unregisters the current one.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MinoNia.App.Core;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Main;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.App.Views.Activities;
using MinoNia.Shared.Dto;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Serilog;
using Xamarin.Essentials;
using Application = Android.App.Application;
using Object = Java.Lang.Object;
using Uri = Android.Net.Uri;

namespace MinoNia.App.Views.Fragments.BasedOnMainActivity
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true, IsCacheableFragment = false)]
    [Register(nameof(PayOrder))]
    public class PayOrder : BaseFragment<PaymentsPage>, IFragmentNavigation
    {
        protected override int LayoutId => Resource.Layout.fragment_orderpay;

        private Button? _pay;
        private Tap2go? _tap2GoEvents;
        
        public override View? OnCreateView(LayoutInflater? inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var itemsRecyclerView = InflatedView.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.items_recyclerview);
            var layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            itemsRecyclerView.SetLayoutManager(layoutManager);

            var dividerItemDecoration = new DividerItemDecoration(Context, layoutManager.Orientation);
            dividerItemDecoration.Drawable = ContextCompat.GetDrawable(Context, Resource.Drawable.divider_dishes);
            
            itemsRecyclerView.AddItemDecoration(dividerItemDecoration);
            
            var pinWarning = InflatedView.FindViewById<ImageView>(Resource.Id.show_order_pin_warning);
            {
                // The warning icon is shown whenever the order has at least one client.
                pinWarning.Visibility = ViewModel.OrderPayment.Order.Clients.Any() 
                    ? ViewStates.Visible 
                    : ViewStates.Gone; 
            }
            
            _pay = InflatedView.FindViewById<Button>(Resource.Id.layout_pay_button);
            // TranslateContent is a local function run after the views exist; it sets the button
            // and label texts from Translate.
            TranslateContent();
            return InflatedView;

            void TranslateContent()
            {
                InflatedView.FindViewById<Button>(Resource.Id.layout_pay_button).Text = Translate.pay;
                InflatedView.FindViewById<Button>(Resource.Id.button_save).Text = Translate.save;
                InflatedView.FindViewById<TextView>(Resource.Id.subtotal_text).Text = Translate.subtotal_1;
                InflatedView.FindViewById<TextView>(Resource.Id.advance_text).Text = Translate.prepayment_1;
                InflatedView.FindViewById<TextView>(Resource.Id.to_pay_text).Text = Translate.to_pay;
                InflatedView.FindViewById<TextView>(Resource.Id.translate_bonus_text).Text = Translate.change;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _tap2GoEvents?.Unsubscribe();
        }

        public override void OnResume()
        {
            base.OnResume();
            
            // Attaching in OnResume and detaching in OnPause keeps exactly one click handler while
            // the fragment is visible.
            _pay!.Click += PayClick;
        }

        public override void OnPause()
        {
            base.OnPause();
            
            _pay!.Click -= PayClick; 
        }

        private void PayClick(object? sender, EventArgs e)
        {
            // The name match ignores case through ToLower, and items with a zero or negative sum
            // are left out.
            var tap2goItems = ViewModel.Payments.Where(x => 
                x.PaymentType.Kind == PaymentTypeDto.PaymentTypeKind.BankCard 
                && x.Sum > 0
                && x.Name.ToLower().Contains("tap2go")
                ).ToList();
            // A receiver from an earlier tap is unregistered before a new one takes its place.
            _tap2GoEvents?.Unsubscribe();
            _tap2GoEvents = null;
            if (tap2goItems.Any())
                _tap2GoEvents = new Tap2go(Activity, ViewModel).SubscribeOnEvents().ProcessPayment(tap2goItems);
            else 
                ViewModel.PayOrderCommand.Execute();
        }

        public override bool OnBackPressed()
        {
            // Back is always consumed; leaving goes through the view model's exit command, which
            // is started without being awaited.
            ViewModel.ExitFromPaymentCommand.ExecuteAsync();
            return true;
        }
    }

    /// <summary>
    /// Broadcast receiver for one external payment: it launches the payment app and reacts to its
    /// result broadcast, and it also stores per-waiter credentials for that app.
    /// </summary>
    internal class Tap2go: BroadcastReceiver
    {
        private const string _preferencesAgent = "tap2go_agent";
        private const string _preferencesAppPin = "tap2go_app_pin";
        private const string _googlePlayLink = "https://play.google.com/store/apps/details?id=com.tap2go.softpos";

        private const string _actionPaymentResult = "com.tap2go.softpos.payment.NOTIFICATION";
        private const string _actionPayment = "com.tap2go.softpos.acceptpayment";

        /// <summary>
        /// Request code passed to StartActivityForResult; OnReceive handles the app's result
        /// broadcast.
        /// </summary>
        private const int _requestCode = 500;
        private const string _notificationSuccess = "FINISHED";

        private readonly Android.App.Activity _activity;
        private readonly PaymentsPage _paymentPage;

        public Tap2go (Android.App.Activity activity, PaymentsPage paymentPage)
        {
            _activity = activity;
            _paymentPage = paymentPage;
        }

        /// <summary>
        /// Login and PIN are kept in a preferences store named after the waiter's IdString, so each
        /// waiter has separate values.
        /// </summary>
        public static void SaveAgent(string email, string pin, Core.Domain.Models.Waiter waiter)
        {
            Preferences.Set(_preferencesAgent, email, waiter.IdString);
            Preferences.Set(_preferencesAppPin, pin, waiter.IdString);
        }

        public static string? GetAgentLogin(Core.Domain.Models.Waiter waiter)
        {
            // Returns null when no login has been saved for this waiter.
            return Preferences.Get(_preferencesAgent, null, waiter.IdString);
        }

        public static string? GetAgentPin(Core.Domain.Models.Waiter waiter)
        {
            return Preferences.Get(_preferencesAppPin, null, waiter.IdString);
        }

        public override void OnReceive(Context? context, Intent? intent)
        {
            // Only intents with an action are handled; a Notification extra of FINISHED counts as
            // success, and anything else, including a missing extra, counts as failure.
            if (intent?.Action is { })
            {
                var data = intent.GetStringExtra("Data");
                if (intent.GetStringExtra("Notification") == _notificationSuccess)
                {
                    Log.Warning("PaymentPage - Tap2go payment finished. TransactionId: {id}", data);
                    // Success pays the order through the same command used when no external
                    // payment is involved; the command is not awaited.
                    _paymentPage.PayOrderCommand.ExecuteAsync();
                }
                else
                {
                    Log.Warning("PaymentPage - Tap2go payment failed. {error}", data);
                    _paymentPage.ShowAlert("tap2go", data);
                }
            }
        }

        public Tap2go ProcessPayment(System.Collections.Generic.IEnumerable<PaymentItemVm> paymentItems)
        {
            AppcenterAnalytics.TrackEvent("Payment screen", "SoftPOS", "tap2go");
            var agent = GetAgentLogin(_paymentPage.Repository.CurrentUser.Waiter);
            Log.Information("Payment - Tap2go agent: {agent}", agent);
            var intent = new Intent(_actionPayment);
            intent.PutExtra("Login", agent);
            intent.PutExtra("AccessCode", GetAgentPin(_paymentPage.Repository.CurrentUser.Waiter));
            // Amount is the sum of all matching items converted to double, e.g. 12.50 and 7.50
            // give 20.0.
            intent.PutExtra("Amount", Convert.ToDouble(paymentItems.Sum(x => x.Sum)));
            intent.PutExtra("ExtID", "minoNia");
            intent.PutExtra("Description",
                $"Order {_paymentPage.OrderPayment.Order.Number}");

            // When no installed app can handle the payment action, its store page is opened
            // instead.
            if (intent.ResolveActivity(_activity.PackageManager) is { })
                _activity.StartActivityForResult(intent, _requestCode);
            else
            {
                Log.Warning("No tap2go app found. Payment could not be processed.");
                _activity.StartActivity(new Intent(Intent.ActionView).SetData(Uri.Parse(_googlePlayLink)));
            }

            // Returns itself so PayClick can chain registration and payment and keep the receiver.
            return this;
        }

        public Tap2go SubscribeOnEvents()
        {
            // Registered on the application context, so Unsubscribe must unregister on that same
            // context.
            Application.Context.RegisterReceiver(this, new IntentFilter(_actionPaymentResult));
            return this;
        }

        public void Unsubscribe()
        {
            Application.Context.UnregisterReceiver(this);
        }
    }
}
