/*
 * Holds table service options: three flags that start false and a course limit that starts at 4.
 * The setters store values without checks, so MaxCourseNumber accepts zero or negative numbers.
 */
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("TableServiceSettings")]
	public class TableServiceSettings
	{
		[HasDefaultValue]
		private bool clientCardBindingMode = false;

		public bool ClientCardBindingMode
		{
			get { return clientCardBindingMode; }
			set { clientCardBindingMode = value; }
		}

		[HasDefaultValue]
		private bool servicePrintAdditionalCheque = false;

		public bool ServicePrintAdditionalCheque
		{
			get { return servicePrintAdditionalCheque; }
			set { servicePrintAdditionalCheque = value; }
		}

		[HasDefaultValue]
		private bool showReservesNotification = false;

		public bool ShowReservesNotification
		{
			get { return showReservesNotification; }
			set { showReservesNotification = value; }
		}

		/// <summary>
		/// Without a set call, the initializer value 4 is what the getter returns.
		/// </summary>
		[HasDefaultValue]
		private int maxCourseNumber = 4;

		public int MaxCourseNumber
		{
			get { return maxCourseNumber; }
			set { maxCourseNumber = value; }
		}
	}
}
