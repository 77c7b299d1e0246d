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
            // The serializer is set up as the client sets it up, and the name is a captured local.
            var typeResolver = new TypeResolver(new List<Assembly> { typeof(Member).Assembly, typeof(ExpressionType).Assembly, typeof(IQueryable).Assembly },
                                                new[] { typeof(Member) });
            var serializer = new ExpressionSerializer(typeResolver, new[] { new KnownTypeExpressionXmlConverter(typeResolver) });
            Expression<Func<Member, bool>> lambda = m => m.UserName == userName;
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
    }
}
