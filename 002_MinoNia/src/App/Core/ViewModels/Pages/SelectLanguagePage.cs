/*
 * Lists the supported cultures as selectable items and keeps one of them marked. The constructor
 * marks the current culture. Picking an item clears every mark, marks the pick, saves its culture
 * through CultureLoader and re-reads the Title translation.
 */
using System.Linq;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.Pages
{
    public class SelectLanguagePage:BaseViewModel
    {
        public SelectLanguagePage()
        {
            Items = new MvxObservableCollection<LanguageItemViewModel>(
                CultureLoader.SupportedCultures.Select(LanguageItemViewModel.Create));
            // First throws InvalidOperationException when the current culture is not among the
            // supported ones, so the two CultureLoader members must agree.
            Items.First(x => x.Culture.Equals(CultureLoader.CurrentCulture)).Selected = true;
            Title = Translate.language;
        }

        public MvxObservableCollection<LanguageItemViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public MvxCommand<LanguageItemViewModel> SelectLanguageCommand
            => _selectLanguageCommand ?? (_selectLanguageCommand =
                   new MvxCommand<LanguageItemViewModel>(DoSelectLanguage));

        /// <summary>
        /// Builds a new command on each read, unlike the cached SelectLanguageCommand.
        /// </summary>
        public MvxAsyncCommand CloseThis => new MvxAsyncCommand(async () => await NavigationService.Close(this));

        private void DoSelectLanguage(LanguageItemViewModel viewModel)
        {
            foreach (var languageItemViewModel in Items)
            {
                languageItemViewModel.Selected = false;
            }

            viewModel.Selected = true;
            CultureLoader.SaveCulture(viewModel.Culture);
            // Re-reading the title after SaveCulture raises a change notification only if the
            // lookup now returns a different string.
            Title = Translate.language;
        }

        private MvxObservableCollection<LanguageItemViewModel> _items;
        private MvxCommand<LanguageItemViewModel> _selectLanguageCommand;
        private string _title;
    }
}
