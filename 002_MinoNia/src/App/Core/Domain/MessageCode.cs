/*
 * Holds the result codes that the HTTP abstractions return next to their data in (MessageCode, T)
 * tuples. Values run from 0 to 23 in sequence. None is 0 and Ok is 1, and the others name HTTP,
 * network, licence, menu, plugin and cancellation outcomes.
 */
using System;

namespace MinoNia.App.Core.Domain
{
    [Flags]
    public enum MessageCode
    {
        None = 0,
        Ok = 1,
        UndefinedError = 2,
        UndefinedHttpError = 3,
        UndefinedNetworkError = 4,
        BadRequest = 5,
        NotFound = 6,
        InternalServerError = 7,
        ServiceUnavailable = 8,
        GatewayTimeout = 9,
        BadGateway = 10,
        DomainNameError = 11,
        LicenseLimit = 12,
        NetworkUnreachable = 13,
        ConnectionWasNotEstablished = 14,
        NoRouteToHost = 15,
        HttpTimeout = 16,
        WaitingForNetwork = 17,
        NetworkUnavailable = 18,
        MenuIsEmpty = 19,
        ErrorFromPlugin = 20,
        WaiterAccountInUseOnAnotherDevice = 21,
        OperationCancelled = 22,
        NoContent = 23,
    }
}
