/*
 * Pins down the expected behaviour of the string, type, dictionary and model-state extension
 * methods through examples. String helpers return an empty string, not null, for null, empty or
 * blank input. Left and Right return the whole string when asked for more characters than it has.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Obrolia.Tools.Utils.Extensions;
using Xunit;

namespace Obrolia.Tools.Utils.Tests
{
    public class ExtensionsTests
    {
        [Fact]
        public void String_helpers_convert_case_and_cut()
        {
            Assert.Equal("OrderId", "orderId".CamelCaseToPascalCase());
            Assert.Equal("orderId", "OrderId".ToCamelCase());
            // A run of capitals stays together as one word, and a new word starts at the last
            // capital before lower case. With the flag false the text comes back unchanged.
            Assert.Equal("HTML Page", "HTMLPage".ToTitleCase());
            Assert.Equal("HTMLPage", "HTMLPage".ToTitleCase(false));
            // Surrounding spaces and the hyphen are dropped, so two words become one camel-case
            // identifier.
            Assert.Equal("orderDate", " Order-Date ".FromTitleToCamelCase());
            Assert.Equal("ab", " a\tb\n".RemoveWhitespace());
            Assert.Equal("ab", "abc".Left(2));
            Assert.Equal("abc", "abc".Left(9));
            Assert.Equal("bc", "abc".Right(2));
            Assert.Equal("abc", "abc".Right(9));
            Assert.True(StringExtensions.Contains("Abc", "B", StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void String_helpers_take_null_or_empty_input()
        {
            Assert.Equal("", ((string)null).CamelCaseToPascalCase());
            Assert.Equal("", "".ToCamelCase());
            Assert.Equal("", " ".ToTitleCase());
            Assert.Equal("", "".FromTitleToCamelCase());
            Assert.Equal("", ((string)null).RemoveWhitespace());
            Assert.Equal("", ((string)null).Left(2));
            Assert.Equal("", ((string)null).Right(2));
            // A null source gives false rather than throwing.
            Assert.False(StringExtensions.Contains(null, "B", StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void Type_checks_tell_numeric_from_nullable_numeric()
        {
            Assert.True(typeof(int?).IsNumeric());
            Assert.False(typeof(string).IsNumeric());
            Assert.True(typeof(decimal?).IsNullableNumeric());
            Assert.False(typeof(int).IsNullableNumeric());
        }

        [Fact]
        public void AddRange_adds_pairs_until_a_repeated_key_throws()
        {
            var dictionary = new Dictionary<string, int> { ["a"] = 1 };
            dictionary.AddRange(new[] { new KeyValuePair<string, int>("b", 2) });

            // The pairs are added one by one: c goes in, the repeated a throws, and d is never
            // reached. Nothing already added is undone, and a keeps its first value of 1.
            Assert.Throws<ArgumentException>(() => dictionary.AddRange(new[]
            {
                new KeyValuePair<string, int>("c", 3),
                new KeyValuePair<string, int>("a", 4),
                new KeyValuePair<string, int>("d", 5)
            }));
            Assert.Equal(new[] { "a", "b", "c" }, dictionary.Keys);
            Assert.Equal(1, dictionary["a"]);
        }

        [Fact]
        public void GetAllErrors_joins_every_message()
        {
            var modelState = new ModelStateDictionary();
            Assert.Equal("", modelState.GetAllErrors());

            modelState.AddModelError("Age", "Age must be positive.");
            modelState.AddModelError("Name", "Name is required.");
            modelState.AddModelError("Name", "Name is too short.");

            // Messages are joined with a single newline in the order they were added, across keys,
            // with no trailing separator.
            Assert.Equal("Age must be positive.\nName is required.\nName is too short.", modelState.GetAllErrors());
        }
    }
}
