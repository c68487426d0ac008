/*
 * Maps error codes and course values to display text from the Translate resources. Both error
 * mappings first log a warning and send an analytics event, so each call records the error once.
 * Many codes share one text: every server-side HTTP failure shows the internal-server-error
 * message. The course mapping does no logging and falls back to an empty string.
 */
using System;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Resources;
using MinoNia.Shared.Enums;
using Serilog;

namespace MinoNia.App.Core.Extensions
{
    public static class EnumsExtensions
    {
        public static string ToHumanText(this MessageCode messageCode)
        {
            // Ok is not an error, so callers must check for success before asking for text;
            // passing Ok throws.
            if (messageCode == MessageCode.Ok)
            {
                throw new ArgumentOutOfRangeException(nameof(messageCode), "Success status code must not be translated.");
            }

            Log.Warning($"MesageCode: '{messageCode}'");
            AppcenterAnalytics.TrackEvent("Errors info", "MessageCode", messageCode);
            // UndefinedHttpError, BadRequest, InternalServerError, ServiceUnavailable and
            // BadGateway all show the internal-server-error text. NotFound reuses the
            // order-deleted message. Any code not listed falls back to the undefined-error text.
            return messageCode switch
            {
                MessageCode.UndefinedError => Translate.mc_undefined_error,
                MessageCode.UndefinedHttpError => Translate.mc_internal_server_error,
                MessageCode.UndefinedNetworkError => Translate.mc_undefined_network_error,                
                MessageCode.BadRequest => Translate.mc_internal_server_error,
                MessageCode.NotFound => Translate.fe_order_was_deleted,
                MessageCode.InternalServerError => Translate.mc_internal_server_error,
                MessageCode.ServiceUnavailable => Translate.mc_internal_server_error,
                MessageCode.GatewayTimeout => Translate.mc_request_timeout,
                MessageCode.BadGateway => Translate.mc_internal_server_error,
                MessageCode.DomainNameError => Translate.mc_domain_name_error,
                MessageCode.LicenseLimit => Translate.mc_license_limit,
                MessageCode.NetworkUnreachable => Translate.mc_network_unreachable,
                MessageCode.ConnectionWasNotEstablished => Translate.mc_undefined_network_error,
                MessageCode.NoRouteToHost => Translate.mc_network_unreachable,
                MessageCode.HttpTimeout => Translate.mc_request_timeout,
                MessageCode.WaitingForNetwork => Translate.mc_waiting_for_network,
                MessageCode.NetworkUnavailable => Translate.mc_network_unavailable,
                MessageCode.MenuIsEmpty => Translate.mc_menu_empty,
                MessageCode.WaiterAccountInUseOnAnotherDevice => Translate.mc_waiter_account_in_use_on_another_device,
                _ => Translate.mc_undefined_error,
            };
        }

        /// <summary>
        /// Front-end errors have no silent fallback: a value not listed throws
        /// NotImplementedException, so each new FrontErrors member needs a case here.
        /// </summary>
        public static string ToHumanText(this FrontErrors frontError)
        {
            Log.Warning($"FrontError: '{frontError}'");
            AppcenterAnalytics.TrackEvent("Errors info", "FrontError", frontError);
            // PosServerUnavailable, GuestNotFound, LoyaltySystemError and WaiterShiftIsClosed
            // return their enum names untranslated.
            return frontError switch
            {
                FrontErrors.AccessDenied => Translate.fe_access_denied,
                FrontErrors.ObjectInUse => Translate.fe_object_in_use,
                FrontErrors.OrderWasChanged => Translate.fe_order_was_changed,
                FrontErrors.OrderWasDeleted => Translate.fe_order_was_deleted,
                FrontErrors.PosServerUnavailable => FrontErrors.PosServerUnavailable.ToString(),
                FrontErrors.GuestNotFound => FrontErrors.GuestNotFound.ToString(),
                FrontErrors.LoyaltySystemError => FrontErrors.LoyaltySystemError.ToString(),
                FrontErrors.WaiterShiftIsClosed => FrontErrors.WaiterShiftIsClosed.ToString(),
                FrontErrors.UnsupportedPaymentItemsInOrder => Translate.fe_unsupported_paymentItems,
                _ => throw new NotImplementedException("All frontErrors must be translated."),
            };
        }

        /// <summary>
        /// Only Vip, Second, Third and Fourth have text; any other course yields an empty string.
        /// </summary>
        public static string ToHumanText(this OrderItemCourseInternal course)
        {
            return course switch
            {
                OrderItemCourseInternal.Vip => Translate.course_vip,
                OrderItemCourseInternal.Second => Translate.course_2,
                OrderItemCourseInternal.Third => Translate.course_3,
                OrderItemCourseInternal.Fourth => Translate.course_4,
                _ => string.Empty,
            };
        }
    }
}
