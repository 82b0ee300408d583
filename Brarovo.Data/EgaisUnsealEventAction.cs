/*
 * Defines a closed set of two shared instances, UNSEAL and CANCEL. The private constructor stops
 * any others from being made, so Parse and VALUES always hand out these same objects.
 */
using System;


namespace Brarovo.Data
{
	/// <summary>
	/// Действие, выполняемое с событием
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisUnsealEventAction")]
	[Brarovo.Framework.Data.EnumClass]
	public class EgaisUnsealEventAction : Brarovo.Common.Localization.LocalizableName<EgaisUnsealEventAction>
	{
	

		/// <summary>
		/// Список снятий алкогольной продукции с АУЗ
		/// </summary>
		public static readonly EgaisUnsealEventAction UNSEAL = new EgaisUnsealEventAction("UNSEAL");
		
		/// <summary>
		/// Отмена снятия алкогольной продукции с АУЗ
		/// </summary>
		public static readonly EgaisUnsealEventAction CANCEL = new EgaisUnsealEventAction("CANCEL");

		private readonly string __value;
		private readonly string __nameResId;
		
		private EgaisUnsealEventAction(string __value)
		{
			this.__value = __value;
			// The resource id is the prefix plus the value, so "CANCEL" gives
			// "EGAISUNSEALEVENTACTION_NAME_CANCEL".
			this.__nameResId = "EGAISUNSEALEVENTACTION_NAME_" + __value;
		}
	
		public static EgaisUnsealEventAction Parse(string value)
		{
			switch (value)
			{
				case "UNSEAL": return UNSEAL;
				case "CANCEL": return CANCEL;
				// Matching is exact and case-sensitive, so any other string, null included, throws
				// ArgumentException.
				default: throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		public static EgaisUnsealEventAction[] VALUES
		{
			get
			{
				// A new array is built on each read, so a caller that changes it does not affect
				// the static fields.
				return new EgaisUnsealEventAction[]
				{
					UNSEAL, CANCEL};
			}
		}
		
		public string _Value
		{
			get
			{
				return __value;
			}
		}
		
		public override string NameResId
		{
			get
			{
				return __nameResId;
			}
		}
	}
}
