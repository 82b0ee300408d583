/*
 * A factory whose Create returns a new TestRmsEntityManager on each call.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public class TestRmsEntitiesProviderFactory : IEntitiesProviderFactory
    {
        public IEntitiesProvider Create()
        {
            return new TestRmsEntityManager();
        }
    }
}
