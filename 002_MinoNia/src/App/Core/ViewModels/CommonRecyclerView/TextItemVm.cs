/*
 * A list row holding one text value that raises change notifications.
 */
using System;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.CommonRecyclerView
{
    public class TextItemVm : MvxNotifyPropertyChanged
    {
        private string _text;

        public string TextValue
        {
            get => _text;
            private set => SetProperty(ref _text, value);
        }
        
        public TextItemVm(string text)
        {
            // A null text throws ArgumentNullException, while an empty string is accepted; the
            // private setter means only this constructor sets the value.
            TextValue = text ?? throw new ArgumentNullException(nameof(text));
        }
    }
}
