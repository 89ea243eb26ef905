/*
 * Builds an OrderBy or OrderByDescending call over an IQueryable from a dotted property path given
 * as text, so sorting on a nested member can be chosen at run time. Both methods turn "__" into
 * "." and resolve each path segment, case-insensitively, to a public instance property of the type
 * reached so far. They chain those properties into a lambda and hand the call to the query's own
 * provider. A name that matches no property throws InvalidOperationException. Only the ascending
 * method skips segments that carry a bracket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Obrolia.Tools.Utils.Extensions
{
    public static class LinqExtensions
    {
        public static IOrderedQueryable<T> OrderByExt<T>(this IQueryable<T> query, string memberName)
        {
            //support queries like [x].customType.name
            if (memberName.Contains("__"))
                memberName = memberName.Replace("__", ".");

            // Each segment is matched case-insensitively against the public instance properties of
            // the type reached so far; a skipped bracketed segment adds no step.
            var properties = memberName.Split('.');

            // expressions[0] is the lambda parameter, and every resolved property adds one member
            // access on top of the previous expression, so the last entry is the full chain.
            var expressions = new Expression[] { Expression.Parameter(typeof(T), "") }.ToList();
            var types = new[] { typeof(T) }.ToList();
            var propertyInfos = new List<PropertyInfo>();

            for (var i = 0; i < properties.Length; i++)
            {
                //strip indexing from each property defined; we do not support indexed based sorting
                var prop = types.Last().GetProperty(properties[i].Split('[')[0],
                    BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                
                if (prop == null)
                    throw new InvalidOperationException("Property not found.");

                // The bracketed property is still looked up, so an unknown name throws. Because
                // nothing is appended, the next segment is resolved against the same type as this
                // one.
                if (properties[i].Contains('['))
                    continue; //we do not support specific order by for collection items!!!
                else
                {
                    propertyInfos.Add(prop);
                    expressions.Add(Expression.Property(expressions.Last(), propertyInfos.Last()));
                    types.Add(prop.PropertyType);
                }
            }

            // For example "customer__name" becomes x => x.customer.name (matched
            // case-insensitively), and the call is Queryable.OrderBy<T, TName>. The second generic
            // argument must be the type of the last property in the chain.
            return (IOrderedQueryable<T>)query.Provider.CreateQuery(
                Expression.Call(
                    typeof(Queryable),
                    "OrderBy",
                    new[] { typeof(T), types.Last() },
                    query.Expression,
                    Expression.Lambda(expressions.Last(), (ParameterExpression)expressions[0])));
        }

        public static IOrderedQueryable<T> OrderByDescendingExt<T>(this IQueryable<T> query, string memberName)
        {
            //support queries like [x].customType.name
            if (memberName.Contains("__"))
                memberName = memberName.Replace("__", ".");


            var properties = memberName.Split('.');

            var expressions = new Expression[]{ Expression.Parameter(typeof(T), "") }.ToList();
            var types = new[]{ typeof(T) }.ToList();
            var propertyInfos = new List<PropertyInfo>();

            // Unlike OrderByExt, a bracketed segment here still adds a step: "Items[0].Name" looks
            // up Name on the type of Items itself.
            for (var i = 0; i < properties.Length; i++)
            {
                //strip indexing from each property defined; we do not support indexed based sorting
                var prop = types[i].GetProperty(properties[i].Split('[')[0],
                    BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);

                if (prop == null)
                    throw new InvalidOperationException("Property not found.");

                propertyInfos.Add(prop);
                // Indexing by i works because each pass adds exactly one entry to expressions,
                // types and propertyInfos, so entry i is the one the previous pass added.
                expressions.Add(Expression.Property(expressions[i], propertyInfos[i]));
                types.Add(prop.PropertyType);
            }

            return (IOrderedQueryable<T>)query.Provider.CreateQuery(
                Expression.Call(
                    typeof(Queryable),
                    "OrderByDescending",
                    new[] { typeof(T), types.Last() },
                    query.Expression,
                    Expression.Lambda(expressions.Last(), (ParameterExpression)expressions[0])));
        }
    }
}
