/*
 * Base class for the entries shown in an order's actions sheet. Each item exposes a title, an icon
 * name and a clickable flag for binding, and subscribes to the sheet's ViewDestroyed event when it
 * is built. A tap goes through SafeButtonAction, which records an analytics event and then runs
 * the subclass's ButtonAction. The check-in, bill, loyalty and pay items close the sheet through
 * TryCloseActions before they save or navigate. That call nulls Context, while _sheet keeps the
 * reference so the later unsubscribe still works. IsOrderTypeNeeded lets subclasses decide whether
 * to ask for an order type before saving.
 */
using System.Threading.Tasks;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.Extensions;
using MvvmCross;
using MvvmCross.Presenters.Hints;

namespace MinoNia.App.Core.ViewModels.Dialogs.ActionItems
{
    public abstract class BaseActionItem : BaseViewModel
    {
        #region Fields
        private bool _clickable;
        private string _iconName;
        private string _title;
        // The sheet subscribed to, kept after TryCloseActions clears Context.
        private readonly Actions _sheet;
        protected readonly RepositoryService _repository;
        #endregion
        #region Properties
        /// <summary>
        /// Понадобилось для того чтобы во вьмодели понять какой из контекстов вызван, а не биндинг кому чей принадлежит 
        /// </summary>
        protected abstract string AppCenterPropertyName { get; }
        protected Actions Context { get; private set; }
        protected OrderPage OrderPage { get; }
        #endregion
        #region Constructors
        /// <summary>
        /// Every item reads OrderPage from the sheet once, here, and resolves its own
        /// RepositoryService from the container.
        /// </summary>
        public BaseActionItem(Actions context, string title, string iconName, bool clickable)
        {
            Context = _sheet = context;
            OrderPage = context.OrderPage;
            Title = title;
            IconName = iconName;
            Clickable = clickable;
            // Context and _sheet are the same object at this point; the matching unsubscribe in
            // Context_ViewDestroyed goes through _sheet.
            Context.ViewDestroyed += Context_ViewDestroyed;
            _repository = Mvx.IoCProvider.Resolve<RepositoryService>();
        }
        #endregion
        #region Overridable methods
        protected abstract Task ButtonAction();
        /// <summary>
        /// Goes through _sheet rather than Context because TryCloseActions may already have set
        /// Context to null.
        /// </summary>
        protected virtual void Context_ViewDestroyed()
        {
            _sheet.ViewDestroyed -= Context_ViewDestroyed;
        }
        #endregion
        #region Properties
        public string IconName
        {
            get => _iconName;
            set => SetProperty(ref _iconName, value);
        }

        public bool Clickable
        {
            get => _clickable;
            set => SetProperty(ref _clickable, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        #endregion
        #region Methods
        /// <summary>
        /// The analytics event uses the category "Order" and "Actions" plus the subclass's property
        /// name, so each item type is told apart in the logs.
        /// </summary>
        public async Task SafeButtonAction()
        {
            AppcenterAnalytics.TrackAndLogEvent("Order", "Actions", AppCenterPropertyName);
            await ButtonAction().ConfigureAwait(false);
        }

        /// <summary>
        /// Closes the sheet at most once: the first call closes it, nulls Context and returns true,
        /// and every later call returns false without navigating. This lets two paths, such as a
        /// progress handler and an error branch, both ask to close.
        /// </summary>
        protected async Task<bool> TryCloseActions()
        {
            if(Context != null)
            {
                await NavigationService.Close(Context);
                Context = null;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// async void, so callers cannot await the pop to root and the method returns before the
        /// presentation change finishes.
        /// </summary>
        protected async void PopToRootPage()
        {
             await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint(true));
        }

        /// <summary>
        /// True only when the user's configuration does not disable the order type requirement and
        /// the current order has no type yet. For example, any setting other than Disable together
        /// with a null OrderType gives true.
        /// </summary>
        protected bool IsOrderTypeNeeded => OrderPage.Repository.CurrentUser.Configuration.OrderTypeRequirement != Shared.Enums.OrderTypeRequirement.Disable &&
            OrderPage.CurrentOrder.OrderType == null;
        #endregion
    }
}
