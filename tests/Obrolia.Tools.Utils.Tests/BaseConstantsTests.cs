/*
 * Checks that the configuration listing returns every key with its value, including a parent
 * section of a nested key, which comes back with a null value.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Obrolia.Tools.Utils.GlobalConstants;
using Xunit;

namespace Obrolia.Tools.Utils.Tests
{
    public class BaseConstantsTests
    {
        [Fact]
        public void GetVariables_lists_the_configuration()
        {
            var config = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["Smtp:Port"] = "25", ["Db"] = "main", ["Api"] = "on" })
                .Build();
            var expected = new[]
            {
                new KeyValuePair<string, string>("Api", "on"),
                new KeyValuePair<string, string>("Db", "main"),
                new KeyValuePair<string, string>("Smtp", null),
                new KeyValuePair<string, string>("Smtp:Port", "25")
            };

            // Config is static, so the parameterless overload reads this instance, and any other
            // test that sets it shares that state.
            BaseConstants.Config = config;

            Assert.Equal(expected, BaseConstants.GetVariables().OrderBy(t => t.Key));
            // Unlike the line above, this result is compared without sorting, so the overload
            // taking a configuration must return keys already in order.
            Assert.Equal(expected, BaseConstants.GetVariables(config));
        }
    }
}
