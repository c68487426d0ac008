/*
 * Immutable waiter identity tied to a restaurant; the constructor rejects a blank pin or token and
 * a null restaurant with ArgumentNullException.
 */
using System;

namespace MinoNia.App.Core.Domain.Models
{
    public class Waiter
    {
        public Guid Id { get; }

        /// <summary>
        /// Section uses this text as the preferences container name for per-waiter visibility.
        /// </summary>
        public string IdString => Id.ToString();

        public string Name { get; }

        public string Pin { get; }

        public string Token { get; }

        public Restaurant Restaurant { get; }

        public Waiter(Guid id, string name, string pin, string token, Restaurant restaurant)
        {
            Id = id;
            Name = name;
            // Whitespace-only values count as blank, so a pin of " " also throws.
            if (string.IsNullOrWhiteSpace(pin))
            {
                throw new ArgumentNullException(nameof(pin));
            }

            Pin = pin;

            if (string.IsNullOrWhiteSpace(token))
            {
                throw new ArgumentNullException(nameof(token));
            }

            Token = token;
            Restaurant = restaurant ?? throw new ArgumentNullException(nameof(restaurant));
        }
    }
}
