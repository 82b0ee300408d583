// Stand-in for BLToolkit.Mapping.MemberMapperAttribute: names the MemberMapper that reads and
// writes a mapped member.
using System;

namespace BLToolkit.Mapping
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class MemberMapperAttribute : Attribute
    {
        public MemberMapperAttribute(Type memberMapperType)
        {
            MemberMapperType = memberMapperType ?? throw new ArgumentNullException(nameof(memberMapperType));
        }

        public Type MemberMapperType { get; }
    }
}
