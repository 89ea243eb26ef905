/*
 * Collects every validation error message from all model state entries into one text.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System.Linq;

namespace Obrolia.Tools.Utils.Extensions
{
    public static class ModelStateExtensions
    {
        public static string GetAllErrors(this ModelStateDictionary modelState)
        {
            var result = new List<string>();

            foreach (var entry in modelState.Values)
            {
                foreach (var error in entry.Errors)
                {
                    result.Add(error.ErrorMessage);
                }
            }

            // Messages are joined with "\n" in entry order, and an empty string is returned when
            // there are none.
            return result.Any() ? string.Join("\n", result) : string.Empty;
        }
    }
}
