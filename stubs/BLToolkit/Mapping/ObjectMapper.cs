// Stand-in for BLToolkit.Mapping.ObjectMapper: the mapped members of a type and its table. Members
// are the fields and properties with a LINQ to SQL Column attribute (all public read-write
// properties when there is none), primary key first; the table is named by the Table attribute.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Reflection;
using BLToolkit.Reflection;

namespace BLToolkit.Mapping
{
    public sealed class ObjectMapper : IEnumerable<MemberMapper>
    {
        private readonly List<MemberMapper> members;
        private readonly IObjectFactory objectFactory;

        internal ObjectMapper(Type type, MappingSchema mappingSchema)
        {
            Type = type;
            MappingSchema = mappingSchema;
            TableName = type.GetCustomAttribute<TableAttribute>(true)?.Name ?? type.Name;
            objectFactory = type.GetCustomAttribute<ObjectFactoryAttribute>(true)?.ObjectFactory;

            const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var candidates = type.GetProperties(Flags).Cast<MemberInfo>().Concat(type.GetFields(Flags))
                .GroupBy(member => member.Name).Select(group => group.First()).ToList();
            var columns = candidates.Where(member => member.IsDefined(typeof(ColumnAttribute), true)).ToList();
            if (columns.Count == 0)
                columns = type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanRead && p.CanWrite).Cast<MemberInfo>().ToList();

            members = columns
                .Select(member => CreateMapper(member, member.GetCustomAttribute<ColumnAttribute>(true)))
                .OrderBy(mapper => mapper.MapMemberInfo.IsPrimaryKey ? 0 : 1)
                .ToList();
        }

        public Type Type { get; }

        public MappingSchema MappingSchema { get; }

        public string TableName { get; }

        public int Count => members.Count;

        public MemberMapper this[int index] => members[index];

        /// <summary>The member mapped to a column of this name (any case); null when none is.</summary>
        public MemberMapper this[string name] =>
            members.FirstOrDefault(mapper => string.Equals(mapper.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Builds the object for a source row: through the type's object factory when it names one.</summary>
        public object CreateInstance(InitContext context)
        {
            var accessor = new TypeAccessor(Type);
            return objectFactory != null ? objectFactory.CreateInstance(accessor, context) : accessor.CreateInstance();
        }

        public IEnumerator<MemberMapper> GetEnumerator() => members.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private MemberMapper CreateMapper(MemberInfo member, ColumnAttribute column)
        {
            var mapperType = member.GetCustomAttribute<MemberMapperAttribute>(true)?.MemberMapperType;
            var mapper = mapperType == null ? new MemberMapper() : (MemberMapper)Activator.CreateInstance(mapperType);
            var memberType = TypeHelper.GetMemberType(member);
            mapper.Init(new MapMemberInfo
            {
                MemberInfo = member,
                MemberName = member.Name,
                Name = column?.Name ?? member.Name,
                Type = memberType,
                IsPrimaryKey = column?.IsPrimaryKey ?? false,
                IsDbGenerated = column?.IsDbGenerated ?? false,
                Nullable = column?.CanBeNull ?? (!memberType.IsValueType || Nullable.GetUnderlyingType(memberType) != null),
                MappingSchema = MappingSchema
            });
            return mapper;
        }
    }
}
