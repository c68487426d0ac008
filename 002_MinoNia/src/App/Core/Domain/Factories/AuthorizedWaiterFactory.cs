/*
 * Builds an AuthorizedWaiter from an AuthenticateResult. It assembles the restaurant, waiter,
 * login configuration, sections and plugin info from the DTO's fields.
 */
using System;
using System.Linq;
using MinoNia.App.Core.Domain.Models;
using MinoNia.Shared.Dto;

namespace MinoNia.App.Core.Domain.Factories
{
    public class AuthorizedWaiterFactory
    {
        public static AuthorizedWaiter Create(AuthenticateResult dto)
        {
            // new Guid throws when RestoId is not a valid GUID string, and that stops the whole
            // build.
            var restaurant = new Restaurant(new Guid(dto.RestoId), dto.RestoName);
            var waiter = new Waiter(dto.UserId, dto.Name, dto.Pin, dto.Token, restaurant);
            var loginConfiguratino = new LoginConfiguration(dto);
            var sections = dto.Sections.Select(x => new Models.Section(x.Id, x.Name, x.Tables, x.OrderItemCommentsEnabled, x.KitchenCoursesEnabled)).ToList();
            Models.Plugin plugin;

            // If the Plugin constructor rejects the reported plugin version, any exception falls
            // back to version 1.0.0 and keeps the reported Braratro version.
            try
            {
                plugin = new Models.Plugin(dto.PluginVersion, dto.BraratroVersion);
            }
            catch (Exception)
            {
                plugin = new Models.Plugin("1.0.0", dto.BraratroVersion);
            }

            return new AuthorizedWaiter(waiter, loginConfiguratino, plugin, sections, dto.OrderTypes);
        }
    }
}
