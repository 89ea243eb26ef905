/*
 * Exercises the predicate builder against the three sample orders. A helper applies each filter
 * and returns the surviving ids in list order.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Obrolia.Tools.Utils.Helpers;
using Xunit;

namespace Obrolia.Tools.Utils.Tests
{
    public class PredicateHelperTests
    {
        private static int[] Ids(Expression<Func<Order, bool>> filter) =>
            Order.Sample().AsQueryable().Where(filter).Select(o => o.Id).ToArray();

        [Fact]
        public void Filters_follow_a_nested_path_written_with_dot_or_double_underscore()
        {
            Assert.Equal(new[] { 2 }, Ids(PredicateHelper.Equal<Order>("Customer.Name", "Bruno", false)));
            Assert.Equal(new[] { 1, 3 }, Ids(PredicateHelper.Different<Order>("Customer__Name", "Bruno", false)));
            // Text matching ignores case here: once case is ignored, only order 3's customer name
            // contains the letter.
            Assert.Equal(new[] { 3 }, Ids(PredicateHelper.Contain<Order>("Customer.Name", "c", false)));
            Assert.Equal(new[] { 1, 2, 3 }, Ids(PredicateHelper.NotContain<Order>("Customer__Name", "c", false)));
        }

        [Fact]
        public void A_path_ending_in_a_member_of_collection_elements_becomes_an_Any()
        {
            // Tags is a list, so the member after it is tested on each element, and the order
            // passes if any element matches.
            Assert.Equal(new[] { 2 }, Ids(PredicateHelper.Equal<Order>("Tags.Name", "blue", false)));
            Assert.Equal(new[] { 1, 2 }, Ids(PredicateHelper.Contain<Order>("Tags.Name", "E", false)));
            // Two collections in the path nest the same rule, matching order 1 through its child
            // tag.
            Assert.Equal(new[] { 1 }, Ids(PredicateHelper.Equal<Order>("Tags.Children.Name", "x", false)));
        }

        [Fact]
        public void Contain_with_convertNumericToString_matches_numbers_and_dates_as_text()
        {
            // With the flag true, the number and the date are turned into text before the
            // substring test. The search texts use a comma decimal separator and day-first order.
            Assert.Equal(new[] { 1 }, Ids(PredicateHelper.Contain<Order>("Customer.Rate", "1,5", true)));
            Assert.Equal(new[] { 1 }, Ids(PredicateHelper.Contain<Order>("Customer.Since", "05/03/2024", true)));
        }

        [Fact]
        public void An_empty_property_name_throws()
        {
            // Both an empty and a null name are rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => PredicateHelper.Equal<Order>("", 1, false));
            Assert.Throws<ArgumentNullException>(() => PredicateHelper.Different<Order>(null, 1, false));
            Assert.Throws<ArgumentNullException>(() => PredicateHelper.Contain<Order>("", "a", false));
            Assert.Throws<ArgumentNullException>(() => PredicateHelper.NotContain<Order>("", "a", false));
        }

        [Fact]
        public void And_Or_Xor_combine_filters_and_a_null_left_side_gives_the_right_one()
        {
            var named = PredicateHelper.Contain<Order>("Customer.Name", "a", false);
            var notThree = PredicateHelper.Different<Order>("Id", 3, false);

            Assert.Equal(new[] { 1 }, Ids(named.And(notThree)));
            Assert.Equal(new[] { 1, 2, 3 }, Ids(named.Or(notThree)));
            // named matches 1 and 3 and notThree matches 1 and 2. So And keeps 1, Or keeps all
            // three, and Xor keeps 2 and 3, which match exactly one side.
            Assert.Equal(new[] { 2, 3 }, Ids(named.Xor(notThree)));
            // A null left side returns the right expression itself, not a copy.
            Assert.Same(notThree, ((Expression<Func<Order, bool>>)null).And(notThree));
        }
    }
}
