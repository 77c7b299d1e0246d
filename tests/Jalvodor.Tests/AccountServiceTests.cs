/*
 * Tests AccountService.GetMember by serializing a predicate to XML and handing it straight to a
 * service object, with no WCF channel in between; the last test checks that a predicate with an
 * assignment is refused and leaves the stored e-mails as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using ExpressionSerialization;
using Jalvodor.Wcf.IContract;
using Jalvodor.Wcf.Services;
using Xunit;

namespace Jalvodor.Tests
{
    public class AccountServiceTests
    {
        private static Member GetMember(string userName)
        {
            Expression<Func<Member, bool>> lambda = m => m.UserName == userName;
            return GetMember(lambda);
        }

        private static Member GetMember(Expression<Func<Member, bool>> lambda)
        {
            // The serializer is set up as the client sets it up.
            var typeResolver = new TypeResolver(new List<Assembly> { typeof(Member).Assembly, typeof(ExpressionType).Assembly, typeof(IQueryable).Assembly },
                                                new[] { typeof(Member) });
            var serializer = new ExpressionSerializer(typeResolver, new[] { new KnownTypeExpressionXmlConverter(typeResolver) });
            // A new AccountService is called in process, so these tests cover what the service
            // does with the XML but not its endpoint or binding.
            return new AccountService().GetMember(serializer.Serialize(lambda));
        }

        [Fact]
        public void GetMemberReturnsTheMemberThatMatches()
        {
            Member member = GetMember("lisi");
            Assert.Equal(4, member.MemberID);
            Assert.Equal("lisi@mail.example", member.Email);
        }

        [Fact]
        public void GetMemberReturnsNullWhenNoMemberMatches()
        {
            Assert.Null(GetMember("nobody"));
        }

        [Fact]
        public void GetMemberRunsNoPredicateThatDoesMoreThanCompare()
        {
            // m => (m.Email = "x") == "x" would overwrite the e-mails of the service's members.
            ParameterExpression m = Expression.Parameter(typeof(Member), "m");
            Expression assign = Expression.Assign(Expression.Property(m, "Email"), Expression.Constant("x"));
            var lambda = Expression.Lambda<Func<Member, bool>>(Expression.Equal(assign, Expression.Constant("x")), m);
            // Any NotSupportedException from serializing or checking satisfies this assertion; the
            // next line then reads zhangsan back to prove that no e-mail was set to "x".
            Assert.Throws<NotSupportedException>(() => GetMember(lambda));
            Assert.Equal("zhangsan@mail.example", GetMember("zhangsan").Email);
        }
    }
}
