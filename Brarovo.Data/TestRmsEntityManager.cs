/*
 * An entity manager in which every override throws NotSupportedException. Any attempt to reset,
 * save, load, parse or apply an update fails immediately. It can still be created through the
 * factory and passed where a BaseEntityManager is expected.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public sealed class TestRmsEntityManager : BaseEntityManager
    {
        public override bool ResetForReloadIfNeed()
        {
            throw new NotSupportedException();
        }

        public override void SaveEntities()
        {
            throw new NotSupportedException();
        }

        public override ParsedEntitiesUpdate LoadEntites()
        {
            throw new NotSupportedException();
        }

        public override ParsedEntitiesUpdate ParseUpdate(EntitiesUpdate update)
        {
            throw new NotSupportedException();
        }

        public override bool OnDataUpdate(ParsedEntitiesUpdate update)
        {
            throw new NotSupportedException();
        }

        public override void OnResetInternal()
        {
            throw new NotSupportedException();
        }
    }
}
