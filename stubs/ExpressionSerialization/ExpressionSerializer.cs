// Stand-in for the ExpressionSerialization library: own code, written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;

namespace ExpressionSerialization
{
    /// <summary>
    /// Turns a lambda of parameters, member accesses, binary comparisons and constants into XML
    /// and back.
    /// </summary>
    public class ExpressionSerializer
    {
        private readonly TypeResolver resolver;

        public ExpressionSerializer()
            : this(new TypeResolver(new Assembly[0], new Type[0]), new CustomExpressionXmlConverter[0])
        {
        }

        public ExpressionSerializer(TypeResolver resolver, IEnumerable<CustomExpressionXmlConverter> converters)
        {
            // Only the resolver is kept: this stub ignores the converters, whereas the
            // ExpressionSerialization library keeps them and uses them while serializing.
            this.resolver = resolver;
        }

        public XElement Serialize(Expression expression)
        {
            switch (expression)
            {
                case LambdaExpression lambda:
                    return new XElement("Lambda", new XElement("Parameters", lambda.Parameters.Select(Serialize)),
                                        Serialize(lambda.Body));
                case ParameterExpression parameter:
                    return new XElement("Parameter", new XAttribute("Name", parameter.Name),
                                        new XAttribute("Type", parameter.Type.FullName));
                case MemberExpression member when member.Expression is ConstantExpression target:
                    // A captured local: its value is sent, since the receiver cannot know the
                    // compiler-made closure class.
                    object value = member.Member is FieldInfo field
                                       ? field.GetValue(target.Value)
                                       : ((PropertyInfo) member.Member).GetValue(target.Value);
                    return Serialize(Expression.Constant(value, member.Type));
                case MemberExpression member:
                    return new XElement("MemberAccess", new XAttribute("Member", member.Member.Name),
                                        Serialize(member.Expression));
                case BinaryExpression binary:
                    return new XElement("Binary", new XAttribute("NodeType", binary.NodeType),
                                        Serialize(binary.Left), Serialize(binary.Right));
                case ConstantExpression constant:
                    return new XElement("Constant", new XAttribute("Type", constant.Type.FullName),
                                        Convert.ToString(constant.Value, CultureInfo.InvariantCulture));
                default:
                    // Method calls, conversions, assignments and any other node kinds throw here,
                    // whereas the library serializes most node kinds.
                    throw new NotSupportedException(expression.NodeType.ToString());
            }
        }

        public Expression<TDelegate> Deserialize<TDelegate>(XElement xml)
        {
            return (Expression<TDelegate>) Deserialize(xml, new Dictionary<string, ParameterExpression>());
        }

        private Expression Deserialize(XElement xml, Dictionary<string, ParameterExpression> parameters)
        {
            Func<int, Expression> child = index => Deserialize(xml.Elements().ElementAt(index), parameters);
            switch (xml.Name.LocalName)
            {
                case "Lambda":
                    var lambdaParameters = xml.Element("Parameters").Elements()
                                              .Select(e => (ParameterExpression) Deserialize(e, parameters)).ToList();
                    return Expression.Lambda(child(1), lambdaParameters);
                case "Parameter":
                    string name = (string) xml.Attribute("Name");
                    if (!parameters.TryGetValue(name, out ParameterExpression parameter))
                    {
                        parameter = parameters[name] = Expression.Parameter(resolver.GetType((string) xml.Attribute("Type")), name);
                    }
                    return parameter;
                case "MemberAccess":
                    return Expression.PropertyOrField(child(0), (string) xml.Attribute("Member"));
                case "Binary":
                    var nodeType = (ExpressionType) Enum.Parse(typeof(ExpressionType), (string) xml.Attribute("NodeType"));
                    return Expression.MakeBinary(nodeType, child(0), child(1));
                case "Constant":
                    Type type = resolver.GetType((string) xml.Attribute("Type"));
                    return Expression.Constant(Convert.ChangeType(xml.Value, type, CultureInfo.InvariantCulture), type);
                default:
                    throw new NotSupportedException(xml.Name.LocalName);
            }
        }
    }
}
