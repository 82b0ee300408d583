/*
 * Implements ITestSalesGeneratorService with no callers, fields or methods, only an empty internal
 * constructor.
 */
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data.Generation.TestSalesGenerator;

namespace Brarovo.Data.V3
{
    internal class TestSalesGeneratorService : ITestSalesGeneratorService
    {
        internal TestSalesGeneratorService()
        {
        }
    }
}
