// Stand-in for the restaurant's server: the shape of the data file it is seeded from
// (restaurant.json, or the file that RESTAURANT_DATA names). The server's state starts as this.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MinoNia.Shared.Dto;
using Newtonsoft.Json;

namespace RestaurantServer
{
    public class Seed
    {
        public TerminalInfo Terminal { get; set; }
        public bool ShiftOpen { get; set; }
        public string PluginVersion { get; set; }
        /// <summary>Each waiter's login answer, PIN, token and configuration; Status is set at login.</summary>
        public List<AuthenticateResult> Waiters { get; set; }
        /// <summary>Favourite table ids per waiter id.</summary>
        public Dictionary<Guid, List<Guid>> Favourites { get; set; }
        public Menu Menu { get; set; }
        public List<StoplistItem> Stoplist { get; set; }
        public List<PaymentTypeSeed> PaymentTypes { get; set; }
        /// <summary>The loyalty offers (combos) that every order gets.</summary>
        public LoyaltyResult OrderLoyalty { get; set; }
        public List<LoyaltyGuest> Guests { get; set; }
        /// <summary>LoyaltyPlant QR codes not used yet, with the points each gives.</summary>
        public Dictionary<string, int> LoyaltyPlantCodes { get; set; }

        public static Seed Load(string path)
        {
            var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(path));
            seed.ShareProducts();
            return seed;
        }

        /// <summary>
        /// The data file names a product once and refers to it by Id elsewhere: every reference
        /// becomes the menu's own object, as the real menu shares them.
        /// </summary>
        private void ShareProducts()
        {
            var products = AllProducts().ToDictionary(p => p.Id);
            foreach (var item in Menu.QuickMenu.Values.SelectMany(pages => pages).SelectMany(page => page.Items))
                if (item.Product != null) item.Product = products[item.Product.Id];
        }

        public IEnumerable<Product> AllProducts()
        {
            IEnumerable<Product> InGroup(ProductGroup group) =>
                group.Products.Concat(group.ProductGroups.SelectMany(InGroup));
            return Menu.Products.Concat(Menu.ProductGroups.SelectMany(InGroup));
        }
    }

    public class PaymentTypeSeed
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public PaymentTypeDto.PaymentTypeKind Kind { get; set; }
    }

    /// <summary>
    /// A loyalty guest: found by check-in code or card number. Wallets whose Id is a card-5
    /// payment type give that type's payment limit.
    /// </summary>
    public class LoyaltyGuest
    {
        public string Code { get; set; }
        public Client Client { get; set; }
        public List<ClientWalletDto> Wallets { get; set; }
        public LoyaltyResult Loyalty { get; set; }
    }
}
