/*
 * Attribute for fields and properties that takes a mapper Type as its only constructor argument.
 */
using System;

namespace Brarovo.CashServer.LinqToDB
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class MemberMapperAttribute : Attribute
	{
		public MemberMapperAttribute(Type memberMapperType)
		{
		}
	}
}
