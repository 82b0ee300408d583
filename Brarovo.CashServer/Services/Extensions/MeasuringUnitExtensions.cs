using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Copies only FullName, Name and Code into the info object.
	/// </summary>
	public static class MeasuringUnitExtensions
	{
		/// <summary>
		/// Convert measuring unit to measuring unit info.
		/// </summary>
		/// <param name="measuringUnit">Instance of IMeasuringUnit.</param>
		/// <returns>Instance of MeasuringUnitInfo.</returns>
		public static MeasuringUnitInfo ConvertToInfo(this IMeasuringUnit measuringUnit)
		{
			if (measuringUnit == null)
				throw new ArgumentNullException(nameof(measuringUnit));

			// The three values are read from the unit as they are; only the unit itself is checked
			// for null.
			return new MeasuringUnitInfo(measuringUnit.FullName, measuringUnit.Name, measuringUnit.Code);
		}
	}
}
