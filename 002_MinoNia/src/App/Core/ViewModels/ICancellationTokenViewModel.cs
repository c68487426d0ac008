/*
 * Exposes a CancellationToken property together with a CancelToken method.
 */
using System.Threading;

namespace MinoNia.App.Core.ViewModels
{
    public interface ICancellationTokenViewModel
    {
        CancellationToken CancellationToken { get; }
        void CancelToken();
    }
}
