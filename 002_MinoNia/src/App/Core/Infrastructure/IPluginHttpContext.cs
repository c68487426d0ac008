/*
 * Adds a BaseUrl to IHttpContext. It hides Strategy<T> so that chaining keeps the
 * IPluginHttpContext type.
 */
namespace MinoNia.App.Core.Infrastructure
{
    public interface IPluginHttpContext : IHttpContext
    {
        string BaseUrl { get; }
        new IPluginHttpContext Strategy<T>() where T : class, IHttpStrategy;
    }
}
