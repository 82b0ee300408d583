// Stand-in for BLToolkit.Mapping.MemberMapper: reads and writes one mapped member of an object.
// Values written are converted to the member's type by the mapping schema when they differ.
using System;
using System.Reflection;

namespace BLToolkit.Mapping
{
    public class MemberMapper
    {
        public MapMemberInfo MapMemberInfo { get; private set; }

        /// <summary>The column name.</summary>
        public string Name => MapMemberInfo.Name;

        public string MemberName => MapMemberInfo.MemberName;

        public Type Type => MapMemberInfo.Type;

        public virtual void Init(MapMemberInfo mapMemberInfo)
        {
            MapMemberInfo = mapMemberInfo ?? throw new ArgumentNullException(nameof(mapMemberInfo));
        }

        public virtual object GetValue(object o) =>
            MapMemberInfo.MemberInfo is PropertyInfo property ? property.GetValue(o) : ((FieldInfo)MapMemberInfo.MemberInfo).GetValue(o);

        public virtual void SetValue(object o, object value)
        {
            if (value is DBNull)
                value = null;
            if (value == null ? Type.IsValueType && System.Nullable.GetUnderlyingType(Type) == null : !Type.IsInstanceOfType(value))
                value = MapMemberInfo.MappingSchema.ConvertChangeType(value, Type);

            if (MapMemberInfo.MemberInfo is PropertyInfo property)
                property.SetValue(o, value);
            else
                ((FieldInfo)MapMemberInfo.MemberInfo).SetValue(o, value);
        }
    }
}
