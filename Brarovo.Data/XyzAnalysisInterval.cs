/*
 * Defines the three XYZ-analysis period sizes, day, week and month, as shared static instances.
 * Each instance holds its code and a resource id made from a fixed prefix plus that code. Parse
 * returns the matching instance, and VALUES lists all three in that order.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Интервалы XYZ анализа
	/// </summary>
	[DataClass("XyzAnalysisInterval")]
	[EnumClass]
	public class XyzAnalysisInterval : LocalizableName<XyzAnalysisInterval>
	{
		/// <summary>
		/// По дням
		/// </summary>
		public static readonly XyzAnalysisInterval DAY = new XyzAnalysisInterval("DAY");

		/// <summary>
		/// По неделям
		/// </summary>
		public static readonly XyzAnalysisInterval WEEK = new XyzAnalysisInterval("WEEK");

		/// <summary>
		/// По месяцам
		/// </summary>
		public static readonly XyzAnalysisInterval MONTH = new XyzAnalysisInterval("MONTH");

		private readonly string __value;

		private readonly string __nameResId;

		private XyzAnalysisInterval(string __value)
		{
			this.__value = __value;
			// For example, WEEK yields the resource id XYZANALYSISINTERVAL_NAME_WEEK.
			__nameResId = "XYZANALYSISINTERVAL_NAME_" + __value;
		}

		public static XyzAnalysisInterval Parse(string value)
		{
			switch (value)
			{
				case "DAY": return DAY;
				case "WEEK": return WEEK;
				case "MONTH": return MONTH;
			}
			// Unknown, null or differently cased codes all throw ArgumentException; there is no
			// fallback value.
			throw new ArgumentException("Undefined enum constant:" + value);
		}

		public static XyzAnalysisInterval[] VALUES
		{
			get { return new[]{DAY,WEEK,MONTH}; }
		}

		public string _Value
		{
			get { return __value; }
		}

		public override string NameResId
		{
			get { return __nameResId; }
		}
	}
}
