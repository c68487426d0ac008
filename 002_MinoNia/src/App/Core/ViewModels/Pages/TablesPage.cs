/*
 * View model for picking a table. Sections is one flat list in which each section header is
 * followed by its tables, with a favorites group at the top. UpdateTables keeps that list in step
 * with the sections visible to the waiter, and the sections filter dialog receives it as its
 * refresh command. Tapping a table may ask for a guest count and an order type before the order
 * page opens.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.NavigationParams;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.CommonRecyclerView;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MinoNia.App.Core.ViewModels.Pages
{
    public class TablesPage : BaseViewModel
    {
        private readonly RepositoryService _repository;
        public MvxObservableCollection<MvxNotifyPropertyChanged> Sections
        {
            get => _sections;
            set => SetProperty(ref _sections, value);
        }
        private MvxObservableCollection<MvxNotifyPropertyChanged> _sections = new MvxObservableCollection<MvxNotifyPropertyChanged>();
        private IMvxAsyncCommand<MvxNotifyPropertyChanged> _openTableCommand;
        public IMvxAsyncCommand<MvxNotifyPropertyChanged> OpenTableCommand => _openTableCommand ?? (
            _openTableCommand = new MvxAsyncCommand<MvxNotifyPropertyChanged>(DoOpenTableCommand));

        private MvxCommand _showSectionsFilterDialogCommand;
        public ICommand ShowSectionsFilterDialogCommand => _showSectionsFilterDialogCommand ?? (
            _showSectionsFilterDialogCommand = new MvxCommand(DoShowSectionsFilterDialog));

        public TablesPage(RepositoryService repositoryService)
        {
            _repository = repositoryService;
        }

        public override Task Initialize()
        {
            if (_repository.CurrentUser == null) return Task.CompletedTask;

            // Favorite tables get Guid.Empty as their section id, so UpdateTables never removes
            // them. The favorites header, also Guid.Empty, goes in at index 0 only when at least
            // one favorite exists.
            Sections.AddRange(_repository.CurrentUser.PreferPositions.Select(x => new TableItemVm(Guid.Empty, x.Table)));
            if (Sections.Any()) Sections.Insert(0, new SectionItemVm(Translate.favorites, Guid.Empty));
            UpdateTables();

            return base.Initialize();
        }

        public void UpdateTables()
        {
            var collection = _repository.CurrentUser.Sections.Where(x => x.VisibileToUser(_repository.CurrentUser.Waiter));

            // Stale headers are those for sections no longer visible, and the favorites header is
            // skipped. ToList takes a snapshot so Sections can change inside the loop, and each
            // removal also drops the tables that carry that section id.
            foreach (var oldSection in Sections.OfType<SectionItemVm>().Where(x => x.SectionId != Guid.Empty).Where(x => !collection.Any(y => y.Id == x.SectionId)).ToList())
            {
                Sections.Remove(oldSection);
                Sections.OfType<TableItemVm>().Where(x => x.SectionId == oldSection.SectionId).ToList().ForEach(x => Sections.Remove(x));
            }

            // Sections not yet shown are appended at the end, with their tables sorted by number;
            // for example, hiding section B and showing it again puts B after all other sections
            // instead of back in its old place.
            foreach (var newSection in collection.Where(x => !Sections.OfType<SectionItemVm>().Any(y => y.SectionId == x.Id)))
            {
                Sections.Add(new SectionItemVm(newSection.Name, newSection.Id));
                Sections.AddRange(newSection.Tables.OrderBy(t => t.Number).Select(x => new TableItemVm(newSection.Id, x)));
            }
        }

        private async void DoShowSectionsFilterDialog()
        {
            await NavigationService.Navigate<SectionsFilter, SectionsFilter.SectionsFilterDialogNavigationParams>(new SectionsFilter.SectionsFilterDialogNavigationParams
            {
                UpdateSectionsCommand = new MvxCommand(UpdateTables)
            });
        }

        private async Task DoOpenTableCommand(MvxNotifyPropertyChanged recyclerItem)
        {
            if (recyclerItem is TableItemVm tableVm)
            {
                var guestCount = 1;
                if (_repository.CurrentUser.Configuration.RequireGuestsCount)
                {
                    // The section is used only for the dialog title, such as "Main — 5"; First
                    // throws if no section holds the table.
                    var section = _repository.CurrentUser.Sections.First(x => x.Tables.Exists(t => t.Id.Equals(tableVm.Table.Id)));
                    var g = await NavigationService.Navigate<GuestsCountPage, GuestsCountPage.Parameter, GuestsCountPage.Result>(
                        new GuestsCountPage.Parameter($"{section.Name} — {tableVm.Number}"));
                    // A null result, or a dialog closed without a count, cancels opening the
                    // table.
                    if (g != null && !g.ClosedWithoutCount)
                        guestCount = g.GuestCount;
                    else return;
                }

                OrderTypeDto orderType = null;
                // orderType stays null unless the configuration asks for it when the order is
                // created; cancelling the order type page aborts.
                if (_repository.CurrentUser.Configuration.OrderTypeRequirement == OrderTypeRequirement.OnCreateOrder)
                {
                    orderType = await NavigationService.Navigate<OrderTypesPage, string, OrderTypeDto>(OpenOrderSource.TablesPage.ToString());
                    if (orderType == null) return;
                }

               // LoadOrderFactory maps the TablesPage source to CreateNewOrder with this table,
               // guest count and order type.
               await NavigationService.Navigate<OrderPage, OrderNavigationParams>(new OrderNavigationParams(OpenOrderSource.TablesPage, tableVm.Table, orderType, guestCount));
            }
        }

        public MvxAsyncCommand CloseCommand => new MvxAsyncCommand(() => NavigationService.Close(this));

        public string Name
        {
            get { return Translate.select_table; }
        }
    }
}
