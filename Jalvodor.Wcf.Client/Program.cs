/*
 * Turns a LINQ predicate over Member into XML, sends it to the account service through WcfHelper
 * to fetch one member and prints its email. It then repeats this once with a user name typed at
 * the console, and any exception is printed instead of ending the program.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvodor.Wcf.IContract.Helper;
using Jalvodor.Wcf.IContract;
using System.Reflection;
using System.Linq.Expressions;
using ExpressionSerialization;
using System.Xml.Linq;


namespace Jalvodor.Wcf.Client
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("按任意建执行客户端调用：");
            Console.ReadLine();
            try
            {
                Expression<Func<Member, bool>> lambda = m => m.UserName == "zhangsan";

                Console.WriteLine(lambda);

                List<Assembly> listAssemblies = new List<Assembly>() { typeof(Member).Assembly, typeof(ExpressionType).Assembly, typeof(IQueryable).Assembly };
                // The resolver is given the assemblies of Member, expression types and IQueryable,
                // plus Member as a known type, so the serializer can name these types in the XML.
                TypeResolver typeResolver = new TypeResolver(listAssemblies, new Type[] { typeof(Member) });
                KnownTypeExpressionXmlConverter converter = new KnownTypeExpressionXmlConverter(typeResolver);
                ExpressionSerializer serializer = new ExpressionSerializer(typeResolver, new[] { converter });
                XElement xmlPredicate = serializer.Serialize(lambda);

                Member member = WcfHelper.InvokeService<IAccountContract, Member>(wcf => wcf.GetMember(xmlPredicate));
                Console.WriteLine(member.Email);

                // An empty or null line skips the second lookup.
                String input = Console.ReadLine();
                if (!String.IsNullOrEmpty(input))
                {
                    // This lambda captures the local input, so the serialized XML must carry its
                    // value rather than a constant.
                    lambda = m => m.UserName == input;

                    Console.WriteLine(lambda);
                    xmlPredicate = serializer.Serialize(lambda);

                    // The service lambda reads xmlPredicate, which was just reassigned, so the new
                    // predicate is sent.
                    member = WcfHelper.InvokeService<IAccountContract, Member>(wcf => wcf.GetMember(xmlPredicate));
                    Console.WriteLine(member.Email);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            Console.ReadLine();
        }
    }
}
