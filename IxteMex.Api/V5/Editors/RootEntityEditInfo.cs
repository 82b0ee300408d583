/*
 * Pairs a V5 front entity with the copy an editor works on. CreateForExisting rejects null and
 * deep-clones the source through the XML serializer, which keeps the original apart from edits.
 * CreateForNew rejects null and stores the one entity as both Source and Clone, so the two fields
 * are the same object.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V5.Editors {
    internal struct RootEntityEditInfo<TEntity> where TEntity : class, IFrontEntity {
        public readonly TEntity Source;
        public readonly TEntity Clone;

        private RootEntityEditInfo([NotNull] TEntity source, [NotNull] TEntity clone) {
            Source = source;
            Clone = clone;
        }

        public static RootEntityEditInfo<TEntity> CreateForExisting([NotNull] TEntity source) {
            if (source == null) throw new ArgumentNullException("source");
            var clone = Brarovo.Framework.Common.XmlSerialization.Serializer.DeepClone(source);
            return new RootEntityEditInfo<TEntity>(source, clone);
        }

        public static RootEntityEditInfo<TEntity> CreateForNew([NotNull] TEntity entity) {
            if (entity == null) throw new ArgumentNullException("entity");
            return new RootEntityEditInfo<TEntity>(entity, entity);
        }
    }
}
