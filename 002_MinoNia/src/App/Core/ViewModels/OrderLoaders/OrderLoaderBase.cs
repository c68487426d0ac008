/*
 * Shared base for the order loaders: each subclass fetches a LoadOrderDto in its own way and
 * passes the status and data to ProcessLoadedOrder. That method stops on a failed status,
 * refreshes the menu first when the server's ServiceInfo asks for it, and stores the returned
 * stoplist on the current user before returning the order.
 */
using MvvmCross;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.OrderPageViewModel;
using MinoNia.Shared.Dto;
using System.Threading.Tasks;

namespace MinoNia.App.Core.ViewModels.OrderLoaders
{
    public abstract class OrderLoaderBase : ILoadOrder
    {
        public abstract Task<(MessageCode code, LoadOrderDto data)> Load();

        /// <summary>
        /// Base field initializers run before any derived constructor body, so subclasses can
        /// already use these fields in their constructors.
        /// </summary>
        protected readonly RepositoryService _repository = Mvx.IoCProvider.Resolve<RepositoryService>();
        protected readonly IPluginHttpContext _pluginContext = new PluginHttpContext().Strategy<ProtobufStrategy>();

        protected async Task<(MessageCode code, LoadOrderDto data)> ProcessLoadedOrder(MessageCode status, LoadOrderDto data)
        {
            if (status != MessageCode.Ok) return (code: status, data: null);

            if (NeedUpdateMenu(data.ServiceInfo))
            {
                var loadMenuResult = await _repository.UpdateMenu();

                if (loadMenuResult != MessageCode.Ok) return (loadMenuResult, null);
            }

            _repository.CurrentUser.Stoplist = data.Stoplist;
            return (code: MessageCode.Ok, data);
        }

        internal static bool NeedUpdateMenu(ServiceInfo serviceInfo)
        {
            if (serviceInfo == null) return false;
            return serviceInfo.NeedUpdateMenu;
        }
    }
}
