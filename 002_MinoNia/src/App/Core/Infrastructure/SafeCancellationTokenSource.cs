/*
 * CancellationTokenSource whose Dispose always forwards false to the base, skipping disposing-true
 * cleanup.
 */
using System.Threading;

namespace MinoNia.App.Core.Infrastructure
{
    public class SafeCancellationTokenSource : CancellationTokenSource
    {
        protected override void Dispose(bool disposing)
        {
            base.Dispose(false);
        }
    }
}
