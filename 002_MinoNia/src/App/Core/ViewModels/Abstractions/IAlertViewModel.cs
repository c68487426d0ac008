/*
 * Declares alert overloads that take an enum, content, a header, or custom button labels. Each
 * returns bool?, so null is a possible answer besides true and false.
 */
using System;
using System.Threading.Tasks;

namespace MinoNia.App.Core.ViewModels.Abstractions
{
    public interface IAlertViewModel
    {
        Task<bool?> ShowAlert(Enum content);
        Task<bool?> ShowAlert(string content);
        Task<bool?> ShowAlert(string header, string content);
        Task<bool?> ShowAlert(string header, string content, string primaryButton, string secondaryButton);
    }
}
