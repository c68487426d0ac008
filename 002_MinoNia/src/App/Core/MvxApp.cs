/*
 * Registers the app's services with the MvvmCross container and sets AppStart as the start object.
 * The HTTP types use RegisterType, so each resolve builds a new instance. The remaining services
 * are singletons, created on first resolve.
 */
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Abstractions;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core
{
    public class MvxApp : MvxApplication
    {
        public override void Initialize()
        {
            Mvx.IoCProvider.RegisterType<IPluginHttpContext, PluginHttpContext>();
            Mvx.IoCProvider.RegisterType<IHttpContext, HttpContext>();
            Mvx.IoCProvider.RegisterType<HttpClientPipeline>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPushNotifications, PushNotifications>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton(() => new RepositoryService());
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton(() => new CompaunderService());
            // IoCConstruct fills ComboService's constructor parameters from the container, unlike
            // the two singletons above that are built directly.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton(() => Mvx.IoCProvider.IoCConstruct<ComboService>());

            RegisterCustomAppStart<AppStart>();
        }
    }
}
