/*
 * Builds LINQ predicates of the form x => ... from a property path given as a string and a
 * comparison value, so the field is chosen at runtime. Each builder resolves the path through
 * GetMemberExpression into a list whose last entry is the leaf member and whose earlier entries
 * mark collections crossed on the way. The comparison is built on the leaf, then
 * GenerateLambdaFromMembersAndAction wraps it in one Enumerable.Any call per collection. With
 * convertNumericToString the leaf is first turned into a string: invariant-culture numbers,
 * day/month/year dates, upper-cased text. The resulting predicates can be merged with And, Or and
 * Xor, which rebind the right side's parameter onto the left one.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using Obrolia.Tools.Utils.Extensions;

namespace Obrolia.Tools.Utils.Helpers;

public static class PredicateHelper
{
    #region Métodos públicos

    public static Expression<Func<T, bool>> Equal<T>(string property, object value, bool convertNumericToString)
    {
        if (string.IsNullOrEmpty(property))
            throw new ArgumentNullException(nameof(property));

        var parameter = Expression.Parameter(typeof(T), "x");
        var members = GetMemberExpression(parameter, property, convertNumericToString);

        ConstantExpression constant;

        // A string leaf, including one produced by convertNumericToString, is compared with
        // value.ToString(), so a boxed 5 becomes "5" and a null value stays a null string
        // constant.
        if (members.Last().Type == typeof(string))
        {
            constant = Expression.Constant(value?.ToString(), typeof(string));
        }
        else
        {
            // Here the constant takes value's runtime type, which must match the leaf type, or
            // Expression.Equal throws; for example, an int leaf against a long value.
            constant = Expression.Constant(value);
        }

        // members.Last() is the leaf here; any earlier entries are only collection markers.
        var body = Expression.Equal(members.Last(), constant);
        var lambdaBody = GenerateLambdaFromMembersAndAction(members, body);

        return Expression.Lambda<Func<T, bool>>(lambdaBody, parameter);
    }

    /// <summary>
    /// Uses the same path handling as Equal, but the constant always has value's runtime type, so
    /// value must already have the leaf's type for Expression.NotEqual to accept it.
    /// </summary>
    public static Expression<Func<T, bool>> Different<T>(string property, object value, bool convertNumericToString)
    {
        if (string.IsNullOrEmpty(property))
            throw new ArgumentNullException(nameof(property));

        var parameter = Expression.Parameter(typeof(T), "x");
        var members = GetMemberExpression(parameter, property, convertNumericToString);

        var constant = Expression.Constant(value);
        var body = Expression.NotEqual(members.Last(), constant);
        var lambdaBody = GenerateLambdaFromMembersAndAction(members, body);

        return Expression.Lambda<Func<T, bool>>(lambdaBody, parameter);
    }

    /// <summary>
    /// Builds x =&gt; leaf != null &amp;&amp; leaf.ToUpper().Contains(VALUE), a substring test that
    /// ignores case, nested in Any for each collection on the path.
    /// </summary>
    public static Expression<Func<T, bool>> Contain<T>(string property, string value, bool convertNumericToString)
    {
        try
        {
            if (string.IsNullOrEmpty(property))
                throw new ArgumentNullException(nameof(property));

            // The parameter types are passed because string has several Contains overloads, and a
            // lookup by name alone would not pick one.
            var method = typeof(string).GetMethod("Contains", new[] { typeof(string) });

            if (method == null)
                throw new InvalidOperationException("method");

            var parameter = Expression.Parameter(typeof(T), "x");
            var members = GetMemberExpression(parameter, property, convertNumericToString);
            // The search text is upper-cased and commas become dots, to line up with the
            // upper-cased leaf and invariant numbers: "1,5" becomes "1.5", which a decimal leaf of
            // 1.5 rendered as "1.5" contains. A blank value becomes "", which every non-null leaf
            // contains.
            var constant = Expression.Constant(string.IsNullOrWhiteSpace(value) ? string.Empty : value.ToUpper().Replace(",", "."));
            // This null test is the left side of the AndAlso below, so ToUpper is only reached for
            // a non-null leaf.
            var body = Expression.NotEqual(members.Last(), Expression.Constant(null, members.Last().Type));
            var toUpper = typeof(string).GetMethods().FirstOrDefault(x => x.Name == "ToUpper" && x.GetParameters().Count() == 0);

            // Appending the ToUpper call makes it the new last entry, which Contains is then
            // called on. The leaf must be a string, either natively or through
            // convertNumericToString, or Expression.Call throws.
            members.Add(Expression.Call(members.Last(), toUpper));

            var methodExpression = Expression.Call(members.Last(), method, constant);
            var conjunctionExpression = Expression.AndAlso(body, methodExpression);
            var lambdaBody = GenerateLambdaFromMembersAndAction(members, conjunctionExpression);

            return Expression.Lambda<Func<T, bool>>(lambdaBody, parameter);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Builds x =&gt; !leaf.Contains(value). Unlike Contain, value is used exactly as given and the
    /// leaf is not upper-cased or null-checked first.
    /// </summary>
    public static Expression<Func<T, bool>> NotContain<T>(string property, string value, bool convertNumericToString)
    {
        if (string.IsNullOrEmpty(property))
            throw new ArgumentNullException(nameof(property));

        var method = typeof(string).GetMethod("Contains", new[] { typeof(string) });

        if (method == null)
            throw new InvalidOperationException("method");

        var parameter = Expression.Parameter(typeof(T), "x");
        var members = GetMemberExpression(parameter, property, convertNumericToString);
        var constant = Expression.Constant(value);
        var methodExpression = Expression.Not(Expression.Call(members.Last(), method, constant));
        var lambdaBody = GenerateLambdaFromMembersAndAction(members, methodExpression);

        return Expression.Lambda<Func<T, bool>>(lambdaBody, parameter);
    }

    /// <summary>
    /// Uses Expression.And, which evaluates both bodies and gives a logical AND for bool operands.
    /// Or and Xor below differ only in the operator; Xor holds when exactly one side is true.
    /// </summary>
    public static Expression<Func<T, bool>> And<T>(
        this Expression<Func<T, bool>> leftExpr,
        Expression<Func<T, bool>> rightExpr)
    {
        return leftExpr.Compose(rightExpr, Expression.And);
    }

    public static Expression<Func<T, bool>> Or<T>(
        this Expression<Func<T, bool>> leftExpr,
        Expression<Func<T, bool>> rightExpr)
    {
        return leftExpr.Compose(rightExpr, Expression.Or);
    }

    public static Expression<Func<T, bool>> Xor<T>(
        this Expression<Func<T, bool>> leftExpr,
        Expression<Func<T, bool>> rightExpr)
    {
        return leftExpr.Compose(rightExpr, Expression.ExclusiveOr);
    }

    /// <summary>
    /// Merges two lambdas into one that uses leftExpr's parameters; a null leftExpr returns
    /// rightExpr as is, so folding can start from null.
    /// </summary>
    public static Expression<T> Compose<T>(
        this Expression<T> leftExpr,
        Expression<T> rightExpr,
        Func<Expression, Expression, Expression> merge)
    {
        if (leftExpr == null)
        {
            return rightExpr;
        }

        // Pairs each left parameter with the right parameter at the same position. rightExpr needs
        // at least as many parameters as leftExpr, or the index throws; the Func<T,bool> callers
        // have exactly one each.
        var dict = leftExpr.Parameters.Select((f, i) => new
        {
            f,
            s = rightExpr.Parameters[i]
        }).ToDictionary(
            p => p.s,
            p => p.f);

        // Rebinding is needed because each lambda owns its own parameter instance even when the
        // names match. Without it, the merged body would refer to a parameter the new lambda does
        // not declare.
        var rightBody = ParameterRebinder.ReplaceParameters(dict, rightExpr.Body);
        return Expression.Lambda<T>(merge(leftExpr.Body, rightBody), leftExpr.Parameters);
    }

    #endregion

    #region Métodos auxiliares

    /// <summary>
    /// Example: with T Customer and property "Orders__Total", where Orders is a List&lt;Order&gt;,
    /// this returns [marker(i, x.Orders), i.Total]. Equal then yields x =&gt; x.Orders.Any(i =&gt;
    /// i.Total == value).
    /// </summary>
    private static List<Expression> GetMemberExpression(Expression param, string property, bool convertNumericToString)
    {
        // "__" stands for a dot in the path, so "Orders__Total" is read as "Orders.Total".
        if (property.Contains("__"))
            property = property.Replace("__", ".");

        // Only the dotted branch below uses this index; the collection branch passes the whole
        // remaining path on to the element type.
        int index = property.IndexOf(".", StringComparison.InvariantCulture);

        // For a generic collection, the rest of the path is resolved against a new element
        // parameter, and a marker is inserted just before the leaf. With two nested collections
        // the list becomes [inner marker, outer marker, leaf].
        if (param.Type.GetInterface("IEnumerable`1") != null)
        {
            // A collection reached from an element parameter named i gets j, so nested Any lambdas
            // print with distinct names; binding itself goes by the ParameterExpression instance.
            var parameterName = (param as MemberExpression)?.Expression is ParameterExpression paramExpr && paramExpr.Name == "i"
                ? "j"
                : "i";

            var collectionParameter = Expression.Parameter(param.Type.GetGenericArguments()[0], parameterName);
            var memberExpressions = GetMemberExpression(collectionParameter, property, convertNumericToString);

            memberExpressions.Insert(memberExpressions.Count - 1, new CollectionMemberExpression(collectionParameter, param));

            return memberExpressions;
        }

        if (!property.Contains("."))
            return new List<Expression>() { convertNumericToString ? HandleNumericMember(Expression.Property(param, property)) : Expression.Property(param, property) };

        var expression = Expression.Property(param, property.Substring(0, index));
        // "A.B.C" accesses A here and recurses with "B.C" on the result.
        return GetMemberExpression(expression, property.Substring(index + 1), convertNumericToString);
    }

    /// <summary>
    /// Wraps action once for each marker, scanning from the first entry up to the one before the
    /// leaf. Each pass turns the current condition into a lambda over the marker's element
    /// parameter and calls Enumerable.Any(collection, lambda). With [inner, outer, leaf], the inner
    /// Any is built first and ends up nested inside the outer one.
    /// </summary>
    private static Expression GenerateLambdaFromMembersAndAction(List<Expression> members, Expression action)
    {
        if (action == null)
            throw new ArgumentNullException(nameof(action));

        for (var i = 0; i < members.Count - 1; i++)
        {
            if (!(members[i] is CollectionMemberExpression exp))
                continue;

            var type = exp.Expression.Type.GetGenericArguments()[0];
            var lambda = Expression.Lambda(action, exp.Parameter);

            // Picks the Any overload that takes a predicate (two parameters) and closes it over
            // the element type.
            var any = typeof(Enumerable).GetMethods(BindingFlags.Public | BindingFlags.Static)
                                          .First(m => m.Name == "Any" && m.GetParameters().Length == 2)
                                          .MakeGenericMethod(type);

            action = Expression.Call(any, exp.Expression, lambda);
        }

        return action;
    }

    /// <summary>
    /// Turns the leaf into a string expression. Dates go through HandleDateTimeMember, non-numeric
    /// non-bool members get ToUpper, nullable numerics get their parameterless ToString, and other
    /// numerics and bool get ToString(InvariantCulture), so a decimal 1.5 becomes "1.5" under any
    /// current culture.
    /// </summary>
    private static Expression HandleNumericMember(Expression member)
    {
        if (member.Type == typeof(DateTime) || member.Type == typeof(DateTime?))
            return HandleDateTimeMember(member);

        // Every type that is neither numeric nor bool must have a parameterless ToUpper, as string
        // does, or Expression.Call throws.
        if (!member.Type.IsNumeric() && member.Type != typeof(bool))
            return Expression.Call(member, "ToUpper", null);

        Expression expression;

        if (member.Type.IsNullableNumeric())
        {
            var method = member.Type.GetMethod("ToString");
            expression = Expression.Call(member, method ?? throw new InvalidOperationException());
        }
        else
        {
            var method = member.Type.GetMethod("ToString", new[] { typeof(IFormatProvider) });
            expression = Expression.Call(member, method ?? throw new InvalidOperationException(), Expression.Constant(CultureInfo.InvariantCulture));
        }

        return expression;
    }

    private static Expression HandleDateTimeMember(Expression member)
    {
        // The null test comes first and .Value is read only on the non-null branch. A missing date
        // yields "", so this branch returns a string expression that never evaluates to null.
        if (member.Type == typeof(DateTime?))
        {
            return Expression.Condition(
                          Expression.NotEqual(
                              member,
                              Expression.Constant(null, typeof(DateTime?))),
                          ToDateString(Expression.Property(member, "Value")),
                          Expression.Constant(""));
        }
        else if (member.Type == typeof(DateTime))
        {
            return ToDateString(member);
        }

        return member;
    }

    /// <summary>
    /// Rewrites ToString methods storing the value as a string on the query.
    /// </summary>
    private class ToStringRewriter : ExpressionVisitor
    {
        private static readonly MethodInfo ToStringMethodInfo =
            typeof(DbFunctions).GetMethods().FirstOrDefault(x => x.Name == "ToString");

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            var method = node.Method;

            if (method.Name != "ToString")
                return base.VisitMethodCall(node);

            var type = node.Object.Type;

            if (type == typeof(string))
            {
                return node.Object;
            }

            if (node.Object.Type == typeof(DateTime) || node.Object.Type == typeof(DateTime?))
            {
                Expression<Func<DateTime, string>> date_ToString = (date) =>
                    StringExtensions.Right("000" + date.Year.ToString(), 4) + "-" +
                    StringExtensions.Right("0" + date.Month.ToString(), 2) + "-" +
                    StringExtensions.Right("0" + date.Day.ToString(), 2) + " " +
                    StringExtensions.Right("0" + date.Hour.ToString(), 2) + ":" +
                    StringExtensions.Right("0" + date.Minute.ToString(), 2) + ":" +
                    StringExtensions.Right("0" + date.Second.ToString(), 2);

                node = Expression.Call(ToStringMethodInfo);
            }
            else
            {
                node = Expression.Call(ToStringMethodInfo);
            }

            return base.VisitMethodCall(node);
        }
    }

    /// <summary>
    /// A placeholder that lives only in the member list. It pairs a collection's element parameter
    /// with the collection expression so GenerateLambdaFromMembersAndAction can build the Any call;
    /// it is not placed in the returned tree.
    /// </summary>
    private class CollectionMemberExpression : Expression
    {
        public ParameterExpression Parameter { get; }
        public Expression Expression { get; }

        public CollectionMemberExpression(ParameterExpression parameter, Expression expression)
        {
            Parameter = parameter;
            Expression = expression;
        }
    }

    /// <summary>
    /// Swaps parameters according to a map from old to new instances; Compose uses it to point the
    /// right lambda's body at the left lambda's parameters.
    /// </summary>
    private class ParameterRebinder : ExpressionVisitor
    {
        private readonly Dictionary<ParameterExpression, ParameterExpression> _map;

        private ParameterRebinder(Dictionary<ParameterExpression, ParameterExpression> map)
        {
            // A null map becomes an empty one, so visiting then leaves every parameter as it is.
            _map = map ?? new Dictionary<ParameterExpression, ParameterExpression>();
        }

        public static Expression ReplaceParameters(Dictionary<ParameterExpression, ParameterExpression> map, Expression exp)
        {
            return new ParameterRebinder(map).Visit(exp);
        }

        protected override Expression VisitParameter(ParameterExpression p)
        {
            if (_map.TryGetValue(p, out ParameterExpression replacement))
                p = replacement;

            return base.VisitParameter(p);
        }
    }

    /// <summary>
    /// Replaces one parameter with any expression, not just another parameter; ReplaceParameter
    /// uses it to inline a member access into the Date_ToString body.
    /// </summary>
    private class ParameterReplacer : ExpressionVisitor
    {
        public ParameterExpression Source;
        public Expression Target;

        protected override Expression VisitParameter(ParameterExpression node)
        {
            // The comparison is by reference, so only the exact Source instance is swapped.
            return node == Source ? Target : base.VisitParameter(node);
        }
    }

    #region ToString DateTime implementation

    /// <summary>
    /// Kept as an expression tree rather than a delegate, so its body can be spliced into a
    /// predicate. It joins day, month and year with "/", each part prefixed with zeros and passed
    /// through StringExtensions.Right with widths 2, 2 and 4.
    /// </summary>
    static readonly Expression<Func<DateTime, string>> Date_ToString;

    static PredicateHelper()
    {
        Date_ToString = date =>
            StringExtensions.Right("0" + date.Day.ToString(), 2) + "/" +
            StringExtensions.Right("0" + date.Month.ToString(), 2) + "/" +
            StringExtensions.Right("00" + date.Year.ToString(), 4);
    }

    /// <summary>
    /// Substitutes source for the date parameter of Date_ToString and returns the resulting body.
    /// For a member x.Created, that is the concatenation over x.Created.Day, x.Created.Month and
    /// x.Created.Year.
    /// </summary>
    private static Expression ToDateString(this Expression source) => Date_ToString.ReplaceParameter(source);
    private static Expression ReplaceParameter(this LambdaExpression expression, Expression target) => new ParameterReplacer { Source = expression.Parameters[0], Target = target }.Visit(expression.Body);

    #endregion

    #endregion
}
