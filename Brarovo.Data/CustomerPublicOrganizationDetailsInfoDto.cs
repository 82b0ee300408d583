using Brarovo.Framework;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Brarovo.Common.Errors;
using Brarovo.Common.Licensing.BusinessModules.Native;

namespace Brarovo.Data
{
	/// <summary>
	/// Специфичная часть для организаций государственного сектора и сектора оказания платных услуг
	/// </summary>
	[DataClass("CustomerPublicOrganizationDetailsInfoDto")]
	public class CustomerPublicOrganizationDetailsInfoDto
	{
		/// <summary>
		/// Защищенный конструктор, необходим для Remoting
		/// </summary>
		protected CustomerPublicOrganizationDetailsInfoDto()
		{
		}
		
		
		/// <summary>
		/// Конструктор класса
		/// </summary>
		/// <param name="projectCode">projectCode</param>
		/// <param name="tenderCode">tenderCode</param>
		public CustomerPublicOrganizationDetailsInfoDto(string projectCode, string tenderCode)
		{
			// Both codes are stored as given, with no format check.
			this.projectCode = projectCode;
			this.tenderCode = tenderCode;
		}
		
		
		/// <summary>
		/// КБК
		/// </summary>
		private string projectCode;
		
		public string ProjectCode
		{
			get
			{
				return projectCode;
			}
			set
			{
				projectCode = value;
			}
		}
		
		
		/// <summary>
		/// Код ОКАТО
		/// </summary>
		private string tenderCode;
		
		public string TenderCode
		{
			get
			{
				return tenderCode;
			}
			set
			{
				tenderCode = value;
			}
		}
	}
}
