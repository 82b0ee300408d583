/*
 * A persisted city record with a name that cannot be null, a phone-code string, an external id and
 * free-form extra info. Name starts as the empty string, and its setter rejects null with
 * ArgumentNullException. The other strings accept any value, null included.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;
namespace Brarovo.Data
{
	[RootEntity]
	[DataClass("City")]
	[SuppressMessage("Microsoft.Maintainability", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
	public class City : PersistedEntity
	{
		[NotNullField, HasDefaultValue]
		string name = "";
		public string Name
		{
			get
			{
				return name;
			}

			set
			{
				if( value == null )
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				name = value;
			}
		}

		/// <summary>
		/// Stored as an opaque string; the JSON format described below is neither parsed nor
		/// checked by this class.
		/// </summary>
		string phoneCodes;

		/// <summary>
		/// В поле храним информацию по кодам принятым на территории этого города
		/// формат данных json {telephoneCode: [{telephoneCode:"21", formattedTelephone="+7 (121) 121-1234"}]},
		/// оно используется при проверке валидности телефонных номеров.
		/// </summary>
		public string PhoneCodes
		{
			get
			{
				return phoneCodes;
			}

			set
			{
				phoneCodes = value;
			}
		}

		string externalId;

		public string ExternalId
		{
			get
			{
				return externalId;
			}

			set
			{
				externalId = value;
			}
		}

		string additionalInfo;

		public string AdditionalInfo
		{
			get
			{
				return additionalInfo;
			}

			set
			{
				additionalInfo = value;
			}
		}

		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public City()
		{
		}

		/// <summary>
		/// Writes the name field directly, so the setter's null check does not run for this
		/// argument.
		/// </summary>
		[SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
		public City( Guid id, string name )
			: base( id )
		{ 
			this.name = name;
		}
	}
}
