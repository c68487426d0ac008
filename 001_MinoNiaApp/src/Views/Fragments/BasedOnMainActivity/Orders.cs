/*
 * Shows the waiter's open orders in a two-column grid with pull-to-refresh and an error banner
 * that slides open or shut. The banner follows the view model's ShowErrorBanner through a binding
 * set up in OnCreateView, and each change animates the banner height between 0 and 128 dp over 200
 * ms on the UI thread. On back the fragment asks for confirmation and, if the answer is yes,
 * cancels the view model's token, logs off through the host activity and clears the notifications.
 */
using System;
using Android.Animation;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MinoNia.App.GroupedRecycleView.OrderShorts;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Base;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Binding;
using MvvmCross.DroidX.SwipeRefreshLayout;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.Main;
using MinoNia.App.Core.Resources;
using MinoNia.App.Extensions;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace MinoNia.App.Views.Fragments.BasedOnMainActivity
{
    using Activities;

    [Register("Orders")]
    [MvxFragmentPresentation(ActivityHostViewModelType = typeof(MainViewModel), FragmentContentId = Resource.Id.mainContent, AddToBackStack = false, IsCacheableFragment = false)]
    public class Orders : BaseFragment<OrdersPage>, IFragmentNavigation
    {
        private RelativeLayout _ordersBanner;
        private MvxRecyclerView _recyclerView;
        /// <summary>
        /// Starts false; the banner's first look comes from the layout until the binding sets a
        /// value.
        /// </summary>
        private bool _showErrorBanner = false;

        protected override int LayoutId => Resource.Layout.OrdersView;

        public bool ShowErrorBanner
        {
            get => _showErrorBanner;
            set
            {
                _showErrorBanner = value;

                // Posted to the UI thread because the bound value may be set from elsewhere; the
                // lambda reads the field, so it sees the value current when it runs.
                Activity.RunOnUiThread(() =>
                {
                    if (_showErrorBanner)
                    {
                        // Always grows from 0, so setting true on a banner that is already open
                        // first drops it to zero height and then grows it again.
                        var animator = ValueAnimator.OfInt(0, (int)Context.DpToPx(128));
                        animator.SetDuration(200);
                        animator.Update += (sender, args) =>
                            {
                                var value = (int)args.Animation.AnimatedValue;
                                // The params field is changed, then a layout is requested so each
                                // frame's height is shown.
                                _ordersBanner.LayoutParameters.Height = value;
                                _ordersBanner.RequestLayout();

                                // Visible is set on the frame that reaches full height, at the end
                                // of the opening.
                                if (value == (int)Context.DpToPx(128))
                                {
                                    _ordersBanner.Visibility = ViewStates.Visible;
                                }
                            };
                        animator.Start();
                    }
                    else
                    {
                        // Shrinks from the current height, so a partly opened banner closes from
                        // where it stands.
                        var animator = ValueAnimator.OfInt(_ordersBanner.LayoutParameters.Height, 0);
                        animator.SetDuration(200);
                        // Gone is set only when the animation ends, so the shrinking stays visible
                        // until then.
                        animator.AnimationEnd += (sender, args) => { _ordersBanner.Visibility = ViewStates.Gone; };
                        animator.Update += (sender, args) =>
                            {
                                var value = (int)args.Animation.AnimatedValue;
                                _ordersBanner.LayoutParameters.Height = value;
                                _ordersBanner.RequestLayout();
                            };

                        animator.Start();
                    }
                });
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            InflatedView.FindViewById<Button>(Resource.Id.fragment_printer_btn_ok).Text = Translate.hide;

            var appbar = InflatedView.FindViewById<Toolbar>(Resource.Id.fragment_appbaar);
            appbar.Elevation = Context.DpToPx(4);

            (Activity as AppCompatActivity).SetSupportActionBar(appbar);
            HostSupportActionBar.SetDisplayShowTitleEnabled(false);
            HostSupportActionBar.SetDisplayHomeAsUpEnabled(true);
            HostSupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back_black_24dp);


            _ordersBanner = InflatedView.FindViewById<RelativeLayout>(Resource.Id.fragment_ordersView_banner);
            _recyclerView = InflatedView.FindViewById<MvxRecyclerView>(Resource.Id.fragment_recyclerView_order);

            var sectionAndOrderManager = new GridLayoutManager(Context, 2);
            sectionAndOrderManager.SetSpanSizeLookup(new SectionAndOrderShortSpanSizeLookup(_recyclerView));

            _recyclerView.SetLayoutManager(sectionAndOrderManager);
            // Tells RecyclerView that changes to its items do not change its own size, sparing it
            // full relayouts.
            _recyclerView.HasFixedSize = true;
            // Touches are not split between children, so a second finger cannot press another
            // order at the same time.
            _recyclerView.MotionEventSplittingEnabled = false;

            var swipeRefreshLayout = InflatedView.FindViewById<SwipeRefreshLayout>(Resource.Id.fragment_recyclerView_order_swipeLayout);
            swipeRefreshLayout.SetColorSchemeColors(new int[] { Android.Graphics.Color.LightBlue, Android.Graphics.Color.Green });

            // Binds the fragment's ShowErrorBanner to the view model's, so each change in the view
            // model runs the animated setter above.
            var set = this.CreateBindingSet<Orders, OrdersPage>();
            set.Bind(this).For(s => s.ShowErrorBanner).To(vm => vm.ShowErrorBanner);
            set.Apply();

            InflatedView.FindViewById<TextView>(Resource.Id.fragment_order_empty).Text = Translate.you_do_not_have_open_orders;
            ViewModel.ErrorBannerText = Translate.mobile_printer_unavailable_for_printing_cheque_will_print_on_main_cashier;

            return InflatedView;
        }

        public override bool OnBackPressed()
        {
            // Returns true at once; the answer is handled later in the continuation, where only an
            // exact true logs off, so a false or null answer does nothing.
            ViewModel.ShowAlert(ViewModel._repository.CurrentUser.Waiter.Name, Translate.quit, Translate.logout, Translate.cancel)
                .ContinueWith(async (x) =>
                {
                    // x is the finished alert task, so awaiting it only reads its result.
                    var result = await x;

                    if (result is true)
                  {
                      // The view model's token is cancelled before the logoff command runs; the
                      // host is cast to MainActivity to reach its view model.
                      ViewModel.CancelToken();
                      await (Context as MainActivity).ViewModel.LogoffCommand.ExecuteAsync();
                      Context.ClearAllNotifications();
                  }
                });

            return true;
        }
    }
}
