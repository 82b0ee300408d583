using Brarovo.Framework;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Brarovo.Common.Errors;
using Brarovo.Common.Licensing.BusinessModules.Native;

namespace Brarovo.Data
{
	/// <summary>
	/// Детали адреса организации во внешней системе
	/// </summary>
	[DataClass("CustomerOrganizationDetailsFullAddressDto")]
	public class CustomerOrganizationDetailsFullAddressDto
	{
		/// <summary>
		/// Защищенный конструктор, необходим для Remoting
		/// </summary>
		protected CustomerOrganizationDetailsFullAddressDto()
		{
		}
		
		
		/// <summary>
		/// Констуктор класса
		/// </summary>
		/// <param name="postCode">postCode</param>
		/// <param name="country">country</param>
		/// <param name="region">region</param>
		/// <param name="city">city</param>
		/// <param name="street">street</param>
		/// <param name="house">house</param>
		public CustomerOrganizationDetailsFullAddressDto(string postCode, string country, string region, string city, string street, string house)
		{
			// No argument is checked. Every part of the address may be null.
			this.postCode = postCode;
			this.country = country;
			this.region = region;
			this.city = city;
			this.street = street;
			this.house = house;
		}
		
		
		/// <summary>
		/// PostCode
		/// </summary>
		private string postCode;
		
		public string PostCode
		{
			get
			{
				return postCode;
			}
			set
			{
				postCode = value;
			}
		}
		
		
		/// <summary>
		/// Country
		/// </summary>
		private string country;
		
		public string Country
		{
			get
			{
				return country;
			}
			set
			{
				country = value;
			}
		}
		
		
		/// <summary>
		/// Region
		/// </summary>
		private string region;
		
		public string Region
		{
			get
			{
				return region;
			}
			set
			{
				region = value;
			}
		}
		
		
		/// <summary>
		/// City
		/// </summary>
		private string city;
		
		public string City
		{
			get
			{
				return city;
			}
			set
			{
				city = value;
			}
		}
		
		
		/// <summary>
		/// Street
		/// </summary>
		private string street;
		
		public string Street
		{
			get
			{
				return street;
			}
			set
			{
				street = value;
			}
		}
		
		
		/// <summary>
		/// House
		/// </summary>
		private string house;
		
		public string House
		{
			get
			{
				return house;
			}
			set
			{
				house = value;
			}
		}
	}
}
