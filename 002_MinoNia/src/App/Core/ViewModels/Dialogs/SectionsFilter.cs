/*
 * Filter dialog listing the current user's table sections, sorted by name, each with a visibility
 * flag. Apply saves every section's flag for the current waiter, closes the dialog and then runs
 * the update command the caller passed in. Close leaves without saving.
 */
using System.Threading.Tasks;
using System.Linq;
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.Domain.Models;

namespace MinoNia.App.Core.ViewModels.Dialogs
{
    public class SectionsFilter : BaseViewModel<SectionsFilter.SectionsFilterDialogNavigationParams>
    {
        private readonly RepositoryService _repository;
        private MvxObservableCollection<TablesSectionItemVm> _sections;

        public MvxCommand UpdateSectionsCommand { get; set; }

        public MvxObservableCollection<TablesSectionItemVm> Sections
        {
            get => _sections;
            set => SetProperty(ref _sections, value);
        }

        public MvxAsyncCommand CloseCommand => new MvxAsyncCommand(() => NavigationService.Close(this));

        public MvxCommand ApplyCommand => new MvxCommand(DoApply);

        /// <summary>
        /// The repository comes in through the constructor instead of being resolved from the
        /// container.
        /// </summary>
        public SectionsFilter(RepositoryService repositoryService)
        {
            _repository = repositoryService;
        }

        public override void Prepare(SectionsFilterDialogNavigationParams @params)
        {
            UpdateSectionsCommand = @params.UpdateSectionsCommand;
        }        

        public override Task Initialize()
        {
            // The list is rebuilt on every Initialize, so edits that were never applied are not
            // kept between openings.
            Sections = new MvxObservableCollection<TablesSectionItemVm>(_repository.CurrentUser.Sections.OrderBy(x => x.Name).Select(x => new TablesSectionItemVm(x, _repository)));
            return base.Initialize();
        }

        private void DoApply()
        {
            foreach (var item in Sections)
                item.Section.SaveVisibileToUser(_repository.CurrentUser.Waiter, item.NeedShow);

            // The close is started before the caller's command runs. UpdateSectionsCommand may be
            // null, in which case nothing is updated.
            CloseCommand.Execute();
            UpdateSectionsCommand?.Execute();
        }

        /// <summary>
        /// Carries the caller's refresh command into Prepare.
        /// </summary>
        public class SectionsFilterDialogNavigationParams
        {
            public MvxCommand UpdateSectionsCommand { get; set; }
        }
    }
}
