// Stand-in for the ExpressionSerialization library: own code, written from its callers.
namespace ExpressionSerialization
{
    /// <summary>
    /// A converter handed to ExpressionSerializer; no node of the programs' predicates needs one.
    /// </summary>
    public abstract class CustomExpressionXmlConverter
    {
    }
}
