/*
 * Lists three log event kinds, implicitly numbered 0, 1 and 2 in declared order.
 */
namespace MinoNia.App.Core.Domain
{
    public enum LogEventType
    {
        ERROR,
        WARNING,
        EVENT
    }
}
