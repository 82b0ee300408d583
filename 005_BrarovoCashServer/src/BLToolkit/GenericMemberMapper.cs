/*
 * Routes one member's reads and writes through CashServerMappingSchema.Instance, so entity
 * properties travel as Guid ids and converted values come back as TProperty.
 */
using BLToolkit.Mapping;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.BLToolkit
{
    public sealed class GenericMemberMapper<TProperty> : MemberMapper
    {
        public override object GetValue(object o)
        {
            var value = base.GetValue(o);
            return CashServerMappingSchema.Instance.ConvertParameterValue(value, typeof(TProperty));
        }

        public override void SetValue(object o, object value)
        {
            base.SetValue(o, (TProperty)CashServerMappingSchema.Instance.ConvertChangeType(value, typeof(TProperty)));
        }

        public override void Init(MapMemberInfo mapMemberInfo)
        {
            // Entity-typed members are declared as Guid columns before base initialisation,
            // matching the id that GetValue produces.
            if (typeof(IEntity).IsAssignableFrom(typeof(TProperty)))
            {
                mapMemberInfo.DbType = System.Data.DbType.Guid;
                mapMemberInfo.IsDbTypeSet = true;
            }

            base.Init(mapMemberInfo);
        }
    }
}
