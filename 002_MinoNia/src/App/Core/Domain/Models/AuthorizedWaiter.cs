/*
 * Holds the session state of a logged-in waiter. Identity, plugin info, login settings, sections
 * and order types are fixed at construction. The stop list, orders and preferred positions are
 * filled in afterwards.
 */
using System;
using System.Collections.Generic;
using MinoNia.Shared.Dto;

namespace MinoNia.App.Core.Domain.Models
{
    public class AuthorizedWaiter
    {
        public Waiter Waiter { get; }

        public Plugin Plugin { get; }

        public LoginConfiguration Configuration { get; }

        /// <summary>
        /// Stays null until it is assigned from outside, because it has no initializer, unlike the
        /// two lists below.
        /// </summary>
        public List<StoplistItem> Stoplist { get; set; }

        public List<Section> Sections { get; }

        public List<OrderTypeDto> OrderTypes { get; }

        public List<WaieterPreferPosition> PreferPositions { get; private set; } = new List<WaieterPreferPosition>();

        public List<OrderShort> Orders { get; private set; } = new List<OrderShort>();

        /// <summary>
        /// Every argument is required, and a null one throws ArgumentNullException naming that
        /// argument.
        /// </summary>
        public AuthorizedWaiter(Waiter waiter, LoginConfiguration loginConfiguration, Plugin plugin, List<Section> sections, List<OrderTypeDto> orderTypeDto)
        {
            Waiter = waiter ?? throw new ArgumentNullException(nameof(waiter));
            Plugin = plugin ?? throw new ArgumentNullException(nameof(plugin));
            Configuration = loginConfiguration ?? throw new ArgumentNullException(nameof(loginConfiguration));
            Sections = sections ?? throw new ArgumentNullException(nameof(sections));
            OrderTypes = orderTypeDto ?? throw new ArgumentNullException(nameof(orderTypeDto));
        }

        /// <summary>
        /// Replaces Orders and PreferPositions from one result, turning a null list into an empty
        /// one so these properties never become null; ordersAndPostions itself must not be null.
        /// </summary>
        internal void SetOrdersAndFavoriteTables(ShotOrdersAndPostions ordersAndPostions)
        {
            Orders = ordersAndPostions.OrderShots ?? new List<OrderShort>();
            PreferPositions = ordersAndPostions.Positions ?? new List<WaieterPreferPosition>();
        }
    }
}
