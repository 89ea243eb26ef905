/*
 * Filters an in-memory list of orders with predicates built from text property paths, then sorts
 * the matches by another text path and prints them. The paths reach into the nested customer and
 * are written with dots, with a double underscore and in lower case. The city test and the
 * substring test are joined into one expression. With this data only orders 1 and 2 pass, and
 * sorting by name prints order 2 first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obrolia.Tools.Utils.Extensions;
using Obrolia.Tools.Utils.Helpers;

namespace Obrolia.Tools.Utils.Example
{
    public class Customer
    {
        public string Name { get; set; }
        public string City { get; set; }
    }

    public class Order
    {
        public int Id { get; set; }
        public Customer Customer { get; set; }
    }

    public static class Program
    {
        /// <summary>
        /// Keeps the orders from Lisboa whose customer name contains "ar", sorted by customer name.
        /// </summary>
        public static void Main()
        {
            var orders = new List<Order>
            {
                new Order { Id = 1, Customer = new Customer { Name = "Mariana", City = "Lisboa" } },
                new Order { Id = 2, Customer = new Customer { Name = "Carlos", City = "Lisboa" } },
                new Order { Id = 3, Customer = new Customer { Name = "Marta", City = "Porto" } },
                new Order { Id = 4, Customer = new Customer { Name = "Bruno", City = "Lisboa" } }
            }.AsQueryable();

            var filter = PredicateHelper.Equal<Order>("Customer.City", "Lisboa", false)
                .And(PredicateHelper.Contain<Order>("Customer__Name", "ar", false));

            // Order 4 passes the city test but fails the substring test, and order 3 fails the
            // city test.
            foreach (var order in orders.Where(filter).OrderByExt("customer.name"))
            {
                Console.WriteLine($"{order.Id} {order.Customer.Name} ({order.Customer.City})");
            }
        }
    }
}
