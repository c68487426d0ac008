/*
 * Immutable pair of a restaurant's Id and Name, with no checks on either value.
 */
using System;

namespace MinoNia.App.Core.Domain.Models
{
    public class Restaurant
    {
        public string Name { get; }

        public Guid Id { get; }

        public Restaurant(Guid id, string name)
        {
            Name = name;
            Id = id;
        }
    }
}
