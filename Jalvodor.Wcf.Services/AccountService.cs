/*
 * Answers a member lookup by turning an XML-serialized lambda predicate back into an expression
 * tree, passing it through a validator, compiling it and matching it against a fixed in-memory
 * member list that the static constructor builds once.
 */
using ExpressionSerialization;
using Jalvodor.Wcf.IContract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.ServiceModel;
using System.Xml.Linq;

namespace Jalvodor.Wcf.Services
{
    /// <summary>
    /// Exception details, including the one SingleOrDefault raises on multiple matches, are
    /// returned to callers inside faults.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class AccountService : IAccountContract
    {
        private static readonly List<Member> DataSource;

        public Member GetMember(XElement xmlPredicate)
        {
            var assemblies = new List<Assembly>
            {
                typeof(Member).Assembly,
                typeof(ExpressionType).Assembly,
                typeof(IQueryable).Assembly,
            };
            // Serialized type names are resolved against the three assemblies above, with Member
            // passed as a known type.
            var resolver = new TypeResolver(assemblies, new[] { typeof(Member) });
            var converter = new KnownTypeExpressionXmlConverter(resolver);
            var serializer = new ExpressionSerializer(resolver, new CustomExpressionXmlConverter[] { converter });
            Expression<Func<Member, bool>> predicate = serializer.Deserialize<Func<Member, bool>>(xmlPredicate);
            // If the visitor throws, the predicate is never compiled or run.
            new PredicateValidator().Visit(predicate);
            // Returns null when nothing matches and throws on several matches; for example,
            // MemberID > 4 matches IDs 5 and 6 and throws.
            return DataSource.SingleOrDefault(predicate.Compile());
        }

        static AccountService()
        {
            // Runs once before first use, so every service instance shares these four members.
            DataSource = new List<Member>();
            DataSource.Add(new Member { MemberID = 3, UserName = "zhangsan", Email = "zhangsan@mail.example" });
            DataSource.Add(new Member { MemberID = 4, UserName = "lisi", Email = "lisi@mail.example" });
            DataSource.Add(new Member { MemberID = 5, UserName = "wangwu", Email = "wangwu@mail.example" });
            DataSource.Add(new Member { MemberID = 6, UserName = "zhaoliu", Email = "zhaoliu@mail.example" });
        }
    }
}
