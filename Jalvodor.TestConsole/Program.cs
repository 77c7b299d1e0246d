/*
 * Console experiments with LINQ expression trees. Main runs Method02, which builds by hand the
 * tree for m => m.UserName == "zhangsan" over Member. Method01 filters a string array with a
 * lambda expression, turns that expression into serialized form with ExpressionSerializer and
 * back, then filters again with the rebuilt tree so both printed results can be compared.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using ExpressionSerialization;
using Jalvodor.Wcf.IContract;

namespace Jalvodor.TestConsole
{
    class Program
    {
        private static readonly List<Member> DataSource = new List<Member> {
                        new Member(){ MemberID = 3, UserName = "zhangsan",Email="zhangsan@mail.example" },
                        new Member(){ MemberID = 4, UserName = "lisi",Email="lisi@mail.example"},
                        new Member(){ MemberID = 5, UserName = "wangwu",Email="wangwu@mail.example" },
                        new Member(){ MemberID = 6, UserName = "zhaoliu",Email="zhaoliu@mail.example" },
        };

        static void Main(string[] args)
        {
            Method02();
        }

        static void Method02()
        {
            Expression<Func<Member, bool>> lambda1;

            // Create an expression tree that 
            // represents the lambda expression
            // "m => m.UserName == "zhangsan".
            ParameterExpression parameter = Expression.Parameter
                (typeof(Member), "m");
            // Expression.Property accepts the getter's MethodInfo and resolves it to the UserName
            // property; Expression.Equal on two strings binds to string's equality operator, so
            // values are compared, not references.
            lambda1 = Expression.Lambda<Func<Member, bool>>
                (
                    Expression.Equal(
                        Expression.Property(parameter,
                            typeof(Member).GetMethod("get_UserName")),
                        Expression.Constant("zhangsan"))
                    , parameter
                );
            Console.WriteLine();
        }
        static void Method01()
        {
            string[] array = new string[] { "abc", "abd", "bcd", "acd", "cdb" };
            // Declared as an Expression rather than a Func, so it can be printed and serialized;
            // Compile turns it into a delegate for Where.
            Expression<Func<string, bool>> expression = m => m.StartsWith("a");
            Console.WriteLine("使用原始Expression表达式查询数据：");
            Console.WriteLine(expression.ToString());

            // With this array, this prints "abc abd acd".
            array.Where(expression.Compile()).ToList().ForEach(s => Console.Write(s + " "));
            Console.WriteLine();

            ExpressionSerializer serializer = new ExpressionSerializer();
            var ser = serializer.Serialize(expression);

            // The generic argument tells Deserialize which delegate type the rebuilt lambda must
            // have.
            Expression<Func<string, bool>> desExp = serializer.Deserialize<Func<string, bool>>(ser);
            Console.WriteLine("使用新Expression表达式查询数据：");
            Console.WriteLine(desExp.ToString());
            array.Where(desExp.Compile()).ToList().ForEach(s => Console.Write(s + " "));

            // Waits for Enter so the console window stays open.
            Console.ReadLine();
        }
    }
}
