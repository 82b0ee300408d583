// Stand-in for BLToolkit.Mapping.MapMemberInfo: what is known of one mapped member.
using System;
using System.Data;
using System.Reflection;

namespace BLToolkit.Mapping
{
    public sealed class MapMemberInfo
    {
        public MemberInfo MemberInfo { get; set; }

        public string MemberName { get; set; }

        /// <summary>The column name.</summary>
        public string Name { get; set; }

        public Type Type { get; set; }

        public bool IsPrimaryKey { get; set; }

        public bool IsDbGenerated { get; set; }

        /// <summary>Whether the column takes null.</summary>
        public bool Nullable { get; set; }

        public DbType DbType { get; set; }

        /// <summary>Whether <see cref="DbType"/> is to be given to the member's parameters.</summary>
        public bool IsDbTypeSet { get; set; }

        public MappingSchema MappingSchema { get; set; }
    }
}
