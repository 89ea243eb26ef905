/*
 * Checks that the string-based sort extensions resolve nested paths regardless of case and
 * separator, and throw on unknown names.
 */
using System;
using System.Linq;
using Obrolia.Tools.Utils.Extensions;
using Xunit;

namespace Obrolia.Tools.Utils.Tests
{
    public class LinqExtensionsTests
    {
        [Fact]
        public void Sorts_by_a_nested_case_insensitive_path()
        {
            var orders = Order.Sample().AsQueryable();

            // Ascending by customer start gives 3, 2, 1 because the sample lists the newest
            // customer first; descending by name gives the same order.
            Assert.Equal(new[] { 3, 2, 1 }, orders.OrderByExt("customer.since").Select(o => o.Id));
            Assert.Equal(new[] { 3, 2, 1 }, orders.OrderByDescendingExt("CUSTOMER__NAME").Select(o => o.Id));
        }

        [Fact]
        public void An_unknown_name_throws()
        {
            var orders = Order.Sample().AsQueryable();

            Assert.Throws<InvalidOperationException>(() => orders.OrderByExt("Customer.Nope"));
            Assert.Throws<InvalidOperationException>(() => orders.OrderByDescendingExt("Nope"));
        }
    }
}
