/*
 * Provides string helpers for changing the case of the first letter, inserting spaces between
 * words, stripping whitespace and taking a leading or trailing slice. FromTitleToCamelCase chains
 * ToTitleCase and ToCamelCase. Null or empty input gives string.Empty in every method except
 * Contains.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Obrolia.Tools.Utils.Extensions
{
    public static class StringExtensions
    {
        public static string CamelCaseToPascalCase(this string str)
        {
            if (string.IsNullOrEmpty(str)) return string.Empty;
            if (str.Length < 2) return str.ToUpper();

            var result = new StringBuilder(str.Length);
            result.Append(str.Substring(0, 1).ToUpper());
            result.Append(str.Substring(1));

            return result.ToString();
        }

        public static bool Contains(this string source, string toCheck, StringComparison comparison)
        {
            // With a null source the lifted comparison null >= 0 is false, so the method returns
            // false rather than throwing.
            return source?.IndexOf(toCheck, comparison) >= 0;
        }

        public static string ToCamelCase(this string str)
        {
            if (string.IsNullOrEmpty(str)) return string.Empty;
            if (str.Length < 2) return str.ToLower();

            var result = new StringBuilder(str.Length);
            result.Append(str.Substring(0, 1).ToLower());
            result.Append(str.Substring(1));

            return result.ToString();
        }
        
        public static string ToTitleCase(this string str, bool preserveAcronyms = true)
        {
            if (string.IsNullOrWhiteSpace(str))
                return string.Empty;

            var newText = new StringBuilder(str.Length * 2);
            newText.Append(str[0]);
            for (var i = 1; i < str.Length; i++)
            {
                if (char.IsUpper(str[i]))
                {
                    // A space goes before an uppercase letter whose predecessor is neither a space
                    // nor uppercase. With preserveAcronyms it also goes before an uppercase letter
                    // that ends a run of capitals, when the next letter is lowercase.
                    // "myHTTPServer" gives "my HTTP Server".
                    if (!(str[i - 1] == ' ' || char.IsUpper(str[i - 1])) ||
                        (preserveAcronyms && char.IsUpper(str[i - 1]) && i < str.Length - 1 && !char.IsUpper(str[i + 1])))
                    {
                        newText.Append(' ');
                    }
                }

                newText.Append(str[i]);
            }
            return newText.ToString();
        }

        public static string RemoveWhitespace(this string str)
        {
            return string.IsNullOrEmpty(str) ? string.Empty : new string(str.ToCharArray().Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        public static string FromTitleToCamelCase(this string str)
        {
            if (string.IsNullOrEmpty(str)) return string.Empty;

            // "Order Date" stays "Order Date" after title-casing, loses its space to the regex
            // ("OrderDate") and becomes "orderDate".
            return Regex.Replace(str.Trim().ToTitleCase(), @"[^A-Za-z0-9]", "").ToCamelCase();

        }

        public static string Left(this string str, int length)
        {
            str = (str ?? string.Empty);
            return str.Substring(0, Math.Min(length, str.Length));
        }

        public static string Right(this string str, int length)
        {
            str = (str ?? string.Empty);
            // When length exceeds the string, the whole string is returned, just as Left caps
            // length through Math.Min.
            return (str.Length >= length)
                ? str.Substring(str.Length - length, length)
                : str;
        }
    }
}
