/*
 * Provides shared test data: orders with a nested customer and a list of tags, where each tag can
 * hold child tags. Paths through the data can therefore pass through single objects and through
 * collections.
 */
using System;
using System.Collections.Generic;

namespace Obrolia.Tools.Utils.Tests
{
    public class Customer
    {
        public string Name { get; set; }
        public decimal Rate { get; set; }
        public DateTime Since { get; set; }
    }

    public class Tag
    {
        public string Name { get; set; }
        /// <summary>
        /// The list is created up front so that collection initializers such as Children = { ... }
        /// can add to it; without it they would throw NullReferenceException.
        /// </summary>
        public List<Tag> Children { get; set; } = new List<Tag>();
    }

    public class Order
    {
        public int Id { get; set; }
        public Customer Customer { get; set; }
        /// <summary>
        /// Order 3 sets no tags, so its list stays empty and any-style tag filters never match it.
        /// </summary>
        public List<Tag> Tags { get; set; } = new List<Tag>();

        /// <summary>
        /// Three orders, newest customer first: order 1 has tag "red" with child "x", order 2 has
        /// tag "blue", order 3 has no tags.
        /// </summary>
        public static List<Order> Sample() => new List<Order>
        {
            new Order
            {
                Id = 1,
                Customer = new Customer { Name = "Ana", Rate = 1.5m, Since = new DateTime(2024, 3, 5) },
                Tags = { new Tag { Name = "red", Children = { new Tag { Name = "x" } } } }
            },
            new Order
            {
                Id = 2,
                Customer = new Customer { Name = "Bruno", Rate = 2m, Since = new DateTime(2023, 1, 1) },
                Tags = { new Tag { Name = "blue" } }
            },
            new Order
            {
                Id = 3,
                Customer = new Customer { Name = "Carla", Rate = 3m, Since = new DateTime(2022, 12, 31) }
            }
        };
    }
}
