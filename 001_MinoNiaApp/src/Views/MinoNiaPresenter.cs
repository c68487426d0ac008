/*
 * Customises the MvvmCross Android view presenter. Pop hints go to handlers that log the user off
 * when popping to the main view model, pop one fragment when popping to the order page, or clear
 * the whole fragment back stack. When changing presentation, closing a fragment, showing a dialog
 * fragment or popping to root throws, the error is logged and the same step is retried through
 * MainActivity, right away if it is visible or else when it resumes. Closing a view model first
 * cancels its token if it supports that, and new activities slide in from the right.
 */
using System;
using System.Threading.Tasks;
using Log = Serilog.Log;
using Android.App;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MinoNia.App.Views.Fragments;
using Android.Content;

using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Views;
using Xamarin.Essentials;
using MinoNia.App.Core.ViewModels;
using System.Collections.Generic;
using System.Reflection;
using MinoNia.App.Core.ViewModels.Main;
using MinoNia.App.Core.ViewModels.Pages;

namespace MinoNia.App.Views
{
    public class MinoNiaPresenter : MvxAndroidViewPresenter
    {
        private delegate void Action();

        public MinoNiaPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
            // Registered in the constructor, so these handlers serve the hints for the presenter's
            // whole lifetime.
            AddPresentationHintHandler<MvxPopPresentationHint>(PopViews);
            AddPresentationHintHandler<MvxPopToRootPresentationHint>(PopBackStack);
        }

        protected override Task<bool> ShowActivity(
            Type view,
            MvxActivityPresentationAttribute attribute,
            MvxViewModelRequest request)
        {
            var activity = CurrentActivity;
            // The slide animation is set on the activity being left, right after the new activity
            // is started, which is when it takes effect.
            var shown = base.ShowActivity(view, attribute, request);
            activity?.OverridePendingTransition(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
            return shown;
        }

        public override async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            try
            {
                // Exceptions thrown while awaiting are caught; the retry runs later and its result
                // is not reported, so false is returned.
                return await (base.ChangePresentation(hint));
            }
            catch (Exception ex)
            {
                Log.Information(ex, "[ViewPresenter:ChangePresentation]");

                OnActivityBackToVisible(async () => await base.ChangePresentation(hint));
                return false;
            }
        }

        private Task<bool> PopBackStack(MvxPopToRootPresentationHint hint)
        {
            try
            {
                Log.Information("PopToRoot Log time");

                // A null name with Inclusive pops every back stack entry.
                CurrentFragmentManager.PopBackStackImmediate(null, (int)PopBackStackFlags.Inclusive);

                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                Log.Information(ex, "[ViewPresenter:ChangePresentation]");

                OnActivityBackToVisible(() => CurrentFragmentManager.PopBackStackImmediate(null, (int)PopBackStackFlags.Inclusive));
                return Task.FromResult(false);
            }
        }

        protected override Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            try
            {
                // The task is returned, not awaited, so only exceptions thrown before it is
                // created are caught; a faulted task goes to the caller.
                return base.CloseFragment(viewModel, attribute);
            }
            catch (Exception ex)
            {
                Log.Information(ex, "[ViewPresenter:CloseFragment]");
                OnActivityBackToVisible(async () => await base.CloseFragment(viewModel, attribute));
                // True is returned even though the close has only been deferred.
                return Task.FromResult(true);
            }
        }

        protected override Task<bool> ShowDialogFragment(Type view, MvxDialogFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            try
            {
                return base.ShowDialogFragment(view, attribute, request);
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one also reports the error to App Center.
                Crashes.TrackError(ex);
                Log.Information(ex, "[ViewPresenter:ShowDialogFragment]");
                OnActivityBackToVisible(async () => await base.ShowDialogFragment(view, attribute, request));

                return Task.FromResult(true);
            }
        }

        public override Task<bool> Close(IMvxViewModel viewModel)
        {
            // Cancelling before the base close stops work the view model tied to that token.
            if (viewModel is ICancellationTokenViewModel cancellableViewModel)
            {
                cancellableViewModel.CancelToken();
            }
            
            return base.Close(viewModel);
        }

        private Task<bool> PopViews(MvxPopPresentationHint arg)
        {
            // Popping to the main view model means logging off; the command is not awaited, and
            // CurrentActivity must be MainActivity here.
            if (arg.ViewModelToPopTo == typeof(MainViewModel))
            {
                (CurrentActivity as MainActivity).ViewModel.LogoffCommand.ExecuteAsync();

                return Task.FromResult(true);
            }

            if (arg.ViewModelToPopTo == typeof(OrderPage))
            {
                CurrentFragmentManager.PopBackStackImmediate();

                return Task.FromResult(true);
            }

            // Any other target is only logged and reports false.
            Log.Warning("[ViewPresenter:RemoveViewModel] - Hint '" + arg.GetType().Name + "' ignored.");
            return Task.FromResult(false);
        }

        /// <summary>
        /// Only MainActivity can run or hold the retry; with any other current activity the action
        /// is dropped. A stored action replaces any earlier one that has not run yet.
        /// </summary>
        private void OnActivityBackToVisible(MainActivity.OnActivityResume action)
        {
            if (CurrentActivity is MainActivity act)
            {
                if (!act.IsVisible)
                    act._onActivityResume = action;
                else action.Invoke();
            }
        }
    }
}
