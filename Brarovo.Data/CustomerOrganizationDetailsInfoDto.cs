using System;
using Brarovo.Framework;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Brarovo.Common.Errors;
using Brarovo.Common.Licensing.BusinessModules.Native;

namespace Brarovo.Data
{
	/// <summary>
	/// Детали организации во внешней системе
	/// </summary>
	[DataClass("CustomerOrganizationDetailsInfoDto")]
	public class CustomerOrganizationDetailsInfoDto
	{
		/// <summary>
		/// Защищенный конструктор, необходим для Remoting
		/// </summary>
		protected CustomerOrganizationDetailsInfoDto()
		{
		}
		
		
		/// <summary>
		/// Конструктор класса
		/// </summary>
		/// <param name="name">name</param>
		public CustomerOrganizationDetailsInfoDto(string name)
		{
			// A null name passed to this constructor is not rejected, although the Name setter
			// rejects null.
			this.name = name;
		}
		
		
		/// <summary>
		/// Конструктор класса
		/// </summary>
		/// <param name="name">name</param>
		/// <param name="code">code</param>
		/// <param name="accountingReasonCode">accountingReasonCode</param>
		/// <param name="recipientCode">recipientCode</param>
		/// <param name="address">address</param>
		/// <param name="fullAddress">fullAddress</param>
		/// <param name="publicAuthorityInfo">publicAuthorityInfo</param>
		public CustomerOrganizationDetailsInfoDto(string name, string code, string accountingReasonCode, string recipientCode, string address, CustomerOrganizationDetailsFullAddressDto fullAddress, CustomerPublicOrganizationDetailsInfoDto publicAuthorityInfo)
		{
			// All fields except the financially responsible person are set here. That one stays
			// null until it is set through the property.
			this.name = name;
			this.code = code;
			this.accountingReasonCode = accountingReasonCode;
			this.recipientCode = recipientCode;
			this.address = address;
			this.fullAddress = fullAddress;
			this.publicAuthorityInfo = publicAuthorityInfo;
		}
		
		
		/// <summary>
		/// Наименование
		/// </summary>
		[NotNullField, HasDefaultValue]
		private string name = "";
		
		public string Name
		{
			get
			{
				return name;
			}
			// Null is rejected to keep the NotNullField rule. An empty string is allowed and is
			// the default value.
			set
			{
				if ( value == null )
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				name = value;
			}
		}
		
		
		/// <summary>
		/// ИНН
		/// </summary>
		private string code;
		
		public string Code
		{
			get
			{
				return code;
			}
			set
			{
				code = value;
			}
		}
		
		
		/// <summary>
		/// КПП плательщика
		/// </summary>
		private string accountingReasonCode;
		
		public string AccountingReasonCode
		{
			get
			{
				return accountingReasonCode;
			}
			set
			{
				accountingReasonCode = value;
			}
		}
		
		
		/// <summary>
		/// Код получателя
		/// </summary>
		private string recipientCode;
		
		public string RecipientCode
		{
			get
			{
				return recipientCode;
			}
			set
			{
				recipientCode = value;
			}
		}
		
		
		/// <summary>
		/// Финансово ответственное лицо
		/// </summary>
		private string financiallyResponsiblePerson;
		
		/// <summary>
		/// Not taken by any constructor. It is set only through this property.
		/// </summary>
		public string FinanciallyResponsiblePerson
		{
			get
			{
				return financiallyResponsiblePerson;
			}
			set
			{
				financiallyResponsiblePerson = value;
			}
		}
		
		
		/// <summary>
		/// Адрес
		/// </summary>
		private string address;
		
		public string Address
		{
			get
			{
				return address;
			}
			set
			{
				address = value;
			}
		}
		
		
		/// <summary>
		/// Детали адреса для доставки
		/// </summary>
		private CustomerOrganizationDetailsFullAddressDto fullAddress;
		
		/// <summary>
		/// May be null. Address and FullAddress are stored separately, and nothing keeps the two in
		/// step.
		/// </summary>
		public CustomerOrganizationDetailsFullAddressDto FullAddress
		{
			get
			{
				return fullAddress;
			}
			set
			{
				fullAddress = value;
			}
		}
		
		
		/// <summary>
		/// Специфичная часть для организаций государственного сектора и сектора оказания платных услуг
		/// </summary>
		private CustomerPublicOrganizationDetailsInfoDto publicAuthorityInfo;
		
		/// <summary>
		/// Null when the organization has no public sector details.
		/// </summary>
		public CustomerPublicOrganizationDetailsInfoDto PublicAuthorityInfo
		{
			get
			{
				return publicAuthorityInfo;
			}
			set
			{
				publicAuthorityInfo = value;
			}
		}
	}
}
