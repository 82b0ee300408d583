using System;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.LinqToDB
{
    /// <summary> Use this attribute to substitute default entity mapper for your own implementation. 
    /// Currently this attribute supports entities deserialized by Array serializer only.
    /// It is not possible to override entity mapper if entity was deserialized by CompactStream serializer.
    /// Type being substituted will be used as provider-specific type throughout whole Linq2db code. For example, ValueConverter will be executed for it.
    /// May be placed at Linq model member or at C# property\field.
    /// <para><strong> Substituted entity type must have following traits:
    /// - implement interface <see cref="IMemberMapper{T}"/> 
    /// - posess public default constructor
    /// - all non-static members must be supported by single concrete entity mapper </strong></para></summary>
    [AttributeUsage(AttributeTargets.Property|AttributeTargets.Field)]
    public class MemberMapperAttribute : Attribute
    {
        /// <summary>
        /// The memberMapperType argument is neither stored nor checked in this constructor.
        /// </summary>
        public MemberMapperAttribute(Type memberMapperType)
        {
        }
    }
}
