/*
 * Holds the name of a report category shown in the session-close list. The name is fixed at
 * construction, and a null name is rejected with ArgumentNullException.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Model.CafeSession
{
	internal sealed class ReportCategoryCloseInfoModel : Common.Ui.MvcFramework.ModelBase< ReportCategoryCloseInfoModel >, IReportCategoryCloseInfoModel
	{
		#region Fields

		private readonly string name;

		#endregion

		#region Public properties

		public string Name { get { return name; } }

		#endregion

		#region Constructors

		public ReportCategoryCloseInfoModel( string name )
		{
			if ( name == null )
				throw new ArgumentNullException( "name" );

			this.name = name;
		}

		#endregion
	}
}
