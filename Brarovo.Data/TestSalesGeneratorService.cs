/*
 * Implements ITestSalesGeneratorService with no fields or members beyond an empty internal
 * constructor.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    internal class TestSalesGeneratorService : ITestSalesGeneratorService
    {
        
        internal TestSalesGeneratorService()
        {
        }
        
    }
}
