using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MinoNia.App.Core.Domain.Messages;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels;
using MinoNia.App.Core.ViewModels.Combo;
using MinoNia.App.Core.ViewModels.Main;
using MinoNia.App.Core.ViewModels.Pages;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MinoNia.ConsoleHost
{
    /// <summary>
    /// Shows view models as a stack, the top one being the screen. Pages that Android shows inside
    /// MainActivity get MainViewModel under them, opened as MainActivity opens.
    /// </summary>
    public class ConsolePresenter : IMvxViewPresenter
    {
        private static readonly HashSet<Type> _insideMain = new HashSet<Type>
        {
            typeof(OrdersPage), typeof(TablesPage), typeof(OrderPage), typeof(PaymentsPage),
            typeof(GuestInfoPage), typeof(CheckinPage), typeof(OrderScannerPage)
        };

        private readonly List<IMvxViewModel> _stack = new List<IMvxViewModel>();
        private readonly string _pushToken;
        // Held so that the weak subscription to the order view's amount taps lasts.
        private MvxSubscriptionToken _amountClicks;
        // The guest count view's FirstTime: the next digit replaces the count shown.
        private bool _guestsCountFirstDigit;

        public ConsolePresenter(string pushToken) => _pushToken = pushToken;

        /// <summary>Raised whenever a view model is shown or closed.</summary>
        public event Action Changed;

        public IReadOnlyList<IMvxViewModel> Stack
        {
            get { lock (_stack) return _stack.ToList(); }
        }

        public IMvxViewModel Top => Stack.LastOrDefault();

        public MainViewModel Main => Stack.OfType<MainViewModel>().LastOrDefault();

        public async Task Show(IMvxViewModel viewModel)
        {
            if (_insideMain.Contains(viewModel.GetType()) && Main == null) await OpenMain();
            // The guest info view is shown after popping back to the order view.
            if (viewModel is GuestInfoPage) PopAbove(stack => stack.FindLastIndex(vm => vm is OrderPage) is var order && order >= 0 ? order : stack.Count - 1);
            // What the Android views do to their view model as they are created.
            if (viewModel is GuestsCountPage guestsCount) (guestsCount.GuestsCount, _guestsCountFirstDigit) = ("1", true);
            if (viewModel is ComboOrderItemViewModel comboItem) comboItem.Initialize();
            // The search box and the combo's OK button they update are the console's printed screen.
            if (viewModel is ComboViewModel combo) combo.ChangeCollectStatusAction = () => { };
            if (viewModel is OrderPage searchable) searchable.ClearSearchTextAction = () => { };
            if (viewModel is OrderPage order) _amountClicks = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ItemAmountClickMessage>(message => AmountClicked(order, message));
            lock (_stack) _stack.Add(viewModel);
            Changed?.Invoke();
        }

        /// <summary>
        /// What a view does on a tap before the command runs: the guest count's first digit, and
        /// the first after Clear, replaces the count shown.
        /// </summary>
        public void Tapping(ICommand command)
        {
            if (Top is not GuestsCountPage guestsCount) return;
            if (command == guestsCount.ClearCommand) _guestsCountFirstDigit = true;
            if (command == guestsCount.DigitClickCommand && _guestsCountFirstDigit)
                (guestsCount.GuestsCount, _guestsCountFirstDigit) = (string.Empty, false);
        }

        /// <summary>
        /// What the order view does with a tap on a line's amount: the amount dialog for an unsent
        /// line; for a sent one it offers to repeat the dish (OrderPage.RepeatDish).
        /// </summary>
        private static void AmountClicked(OrderPage order, ItemAmountClickMessage message)
        {
            order.CurrentRootItem = message.Item;
            if (message.ShowRepeatDialog) Console.WriteLine($"[popup] {Translate.repeat_the_dish}: RepeatDish(CurrentRootItem)");
            else order.ShowAmountOrderItemDialogCommand.Execute();
        }

        /// <summary>What MainActivity.OnCreate does: the printer check and the push registration.</summary>
        private async Task OpenMain()
        {
            var main = Mvx.IoCProvider.IoCConstruct<MainViewModel>();
            main.Prepare();
            await main.Initialize();
            if (main.Repository?.CurrentUser == null) return;
            lock (_stack) _stack.Add(main);
            main.ViewAppearing();
            main.ViewAppeared();
            main.CheckBluetoothPrinterConnection();
            var waiter = main.Repository.CurrentUser.Waiter;
            _ = Task.Run(() => main.PushNotifications.Subscribe(waiter, _pushToken));
        }

        /// <summary>Closing MainViewModel closes what is shown inside it too.</summary>
        public Task Close(IMvxViewModel viewModel)
        {
            List<IMvxViewModel> above;
            bool uncovers;
            lock (_stack)
            {
                var index = _stack.LastIndexOf(viewModel);
                if (index < 0) return Task.CompletedTask;
                var count = viewModel is MainViewModel ? _stack.Count - index : 1;
                uncovers = index + count == _stack.Count;
                above = _stack.GetRange(index + 1, count - 1);
                _stack.RemoveRange(index, count);
            }
            if (viewModel is ICancellationTokenViewModel cancellable) cancellable.CancelToken();
            if (viewModel is OrderPage) _amountClicks?.Dispose();
            Finish(above);
            if (uncovers) Resumed();
            else Changed?.Invoke();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Back to the root page (the first page inside MainActivity, or the first screen), or the
        /// two pops the app asks for: to MainViewModel, which logs off, and to OrderPage.
        /// </summary>
        public Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            switch (hint)
            {
                case MvxPopToRootPresentationHint _:
                    if (PopAbove(stack => Math.Min(stack.FindLastIndex(vm => vm is MainViewModel) + 1, stack.Count - 1)) > 0) Resumed();
                    return Task.FromResult(true);
                case MvxPopPresentationHint pop when pop.ViewModelToPopTo == typeof(MainViewModel):
                    _ = Main?.LogoffCommand.ExecuteAsync();
                    return Task.FromResult(true);
                case MvxPopPresentationHint pop when pop.ViewModelToPopTo == typeof(OrderPage):
                    var top = Top;
                    lock (_stack) _stack.Remove(top);
                    Finish(new List<IMvxViewModel> { top });
                    Resumed();
                    return Task.FromResult(true);
                default:
                    return Task.FromResult(false);
            }
        }

        /// <summary>Closes what stands above the index found; tells how many.</summary>
        private int PopAbove(Func<List<IMvxViewModel>, int> index)
        {
            List<IMvxViewModel> popped;
            lock (_stack)
            {
                var keep = index(_stack) + 1;
                popped = _stack.Skip(keep).ToList();
                _stack.RemoveRange(keep, popped.Count);
            }
            Finish(popped);
            return popped.Count;
        }

        /// <summary>Views that go away without a close from their view model: they end as closed.</summary>
        private void Finish(IEnumerable<IMvxViewModel> viewModels)
        {
            foreach (var viewModel in viewModels.Reverse())
            {
                // As the order view drops its subscription to the amount taps when it goes away.
                if (viewModel is OrderPage) _amountClicks?.Dispose();
                if (viewModel is ICancellationTokenViewModel cancellable) cancellable.CancelToken();
                viewModel.ViewDisappeared();
                viewModel.ViewDestroy();
                (viewModel as IMvxClosingWithResult)?.CloseCompletionSource?.TrySetResult(null);
            }
        }

        /// <summary>The screen that is uncovered appears again.</summary>
        private void Resumed()
        {
            Changed?.Invoke();
            var top = Top;
            top?.ViewAppearing();
            top?.ViewAppeared();
        }
    }
}
