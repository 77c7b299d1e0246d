/*
 * Rejects any expression tree that does more than compare Member's properties with constants:
 * base.Visit calls this override again for each child node, so every node is checked, and the
 * first node outside the list, such as a call or an assignment, throws NotSupportedException.
 */
using Jalvodor.Wcf.IContract;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Jalvodor.Wcf.Services
{
    /// <summary>
    /// Lets through only predicates that compare Member's properties with constants, so that a
    /// caller cannot have the service run any other code.
    /// </summary>
    internal class PredicateValidator : ExpressionVisitor
    {
        private static readonly ExpressionType[] AllowedNodeTypes =
        {
            ExpressionType.Lambda, ExpressionType.Parameter, ExpressionType.Constant, ExpressionType.MemberAccess,
            ExpressionType.Equal, ExpressionType.NotEqual, ExpressionType.LessThan, ExpressionType.LessThanOrEqual,
            ExpressionType.GreaterThan, ExpressionType.GreaterThanOrEqual, ExpressionType.AndAlso, ExpressionType.OrElse,
        };

        public override Expression Visit(Expression node)
        {
            var member = node as MemberExpression;
            var binary = node as BinaryExpression;
            // A member access must sit directly on the parameter, which rules out static members
            // and chains like m.Email.Length; an operator method is allowed only when declared on
            // string, since == on strings binds to string's op_Equality.
            if (node != null && (!AllowedNodeTypes.Contains(node.NodeType)
                || member != null && !(member.Expression is ParameterExpression && member.Member.DeclaringType == typeof(Member))
                || binary != null && binary.Method != null && binary.Method.DeclaringType != typeof(string)))
            {
                throw new NotSupportedException("查询条件只能以常量比较会员的属性：" + node);
            }
            return base.Visit(node);
        }
    }
}
