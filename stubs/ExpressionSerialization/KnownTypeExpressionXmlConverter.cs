// Stand-in for the ExpressionSerialization library: own code, written from its callers.
namespace ExpressionSerialization
{
    public class KnownTypeExpressionXmlConverter : CustomExpressionXmlConverter
    {
        public KnownTypeExpressionXmlConverter(TypeResolver resolver)
        {
        }
    }
}
