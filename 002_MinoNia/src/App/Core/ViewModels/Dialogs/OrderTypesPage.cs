/*
 * Lets the user pick one order type from the current user's list and returns the chosen
 * OrderTypeDto, or null on cancel or close. Prepare records an analytics event with the given
 * reason string, and Initialize wraps each DTO in an OrderTypeVm. Selection keeps at most one item
 * marked before the positive command closes with it.
 */
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Dto;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.Dialogs
{
    public class OrderTypesPage : MvxViewModel<string, OrderTypeDto>
    {
        private MvxObservableCollection<OrderTypeVm> _orderTypes;
        private string _positiveButtonText;
        private RepositoryService Repository;
        private readonly IMvxNavigationService navigationService;
        private bool _ordreTypeIsSelected;


        /// <summary>
        /// Services are pulled from the IoC container. Repository is left null if RepositoryService
        /// cannot be resolved, and Initialize reads it.
        /// </summary>
        public OrderTypesPage()
        {
            navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            Mvx.IoCProvider.TryResolve(out Repository);
        }


        public bool OrderTypeIsSelected
        {
            get => _ordreTypeIsSelected;
            set => SetProperty(ref _ordreTypeIsSelected, value);
        }


        public MvxObservableCollection<OrderTypeVm> OrderTypes
        {
            get => _orderTypes;
            set => SetProperty(ref _orderTypes, value);
        }

        public string PositiveButtonText
        {
            get => _positiveButtonText;
            set => SetProperty(ref _positiveButtonText, value);
        }


        /// <summary>
        /// First throws when nothing is selected, so a pick must come first; OrderTypeIsSelected
        /// reports whether one has been made.
        /// </summary>
        public MvxAsyncCommand PositiveCommand => new MvxAsyncCommand(() => CloseThis(OrderTypes.First(t => t.IsSelected).OrderType));

        public MvxAsyncCommand CloseCommand => new MvxAsyncCommand(DoCancel);

        public MvxAsyncCommand CancelCommand => new MvxAsyncCommand(DoCancel);

        public MvxCommand<OrderTypeVm> SelectOrderTypeCommand => new MvxCommand<OrderTypeVm>(DoSelectOrderType);

        private async Task CloseThis(OrderTypeDto ordertype)
        {
            await navigationService.Close(this, ordertype);
        }

        /// <summary>
        /// Clears every selection before closing with null.
        /// </summary>
        private async Task DoCancel()
        {
            foreach (var orderTypeVm in OrderTypes)
            {
                orderTypeVm.IsSelected = false;
            }
            await CloseThis(null);
        }

        /// <summary>
        /// Keeps the selection exclusive: all items are cleared, then only the tapped one is set.
        /// No path in this class sets OrderTypeIsSelected back to false once it is true.
        /// </summary>
        private void DoSelectOrderType(OrderTypeVm orderTypeViewModel)
        {
            foreach (var orderTypeVm in OrderTypes)
            {
                orderTypeVm.IsSelected = false;
            }
            orderTypeViewModel.IsSelected = true;
            OrderTypeIsSelected = true;
        }

        public override Task Initialize()
        {
            OrderTypes = new MvxObservableCollection<OrderTypeVm>(Repository.CurrentUser.OrderTypes.Select((OrderTypeDto dto) => new OrderTypeVm(dto)));
            PositiveButtonText = "OK";
            return base.Initialize();
        }

        public override void Prepare(string whenToRequire)
        {
            AppcenterAnalytics.TrackAndLogEvent("Order", "OrderType", whenToRequire);
        }

    }
}
