/*
 * Server entity for a person known to the system, flagged as employee, client, supplier or system
 * user, with card and PIN credentials, roles, and contact and company requisites. Roles are
 * exposed twice: as MainRole and as the Roles sequence. FfdAgentType and the Allowed check are
 * excluded from entity serialization. ConvertTo returns the Brarovo.Data user.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.EntityBuilders.CashRegister;
using Brarovo.CashServer.Services.Localization;
using Brarovo.Data;
using Brarovo.Data.Attributes;
using Brarovo.Data.Roles;
using Brarovo.Data.Roles.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IUser : IServerEntity
	{
		DateTime? ActivationDate { get; }
		string Card { get; }
		string NonSubstitutedCard { get; }
		DateTime? DeactivationDate { get; }
		bool IsClient { get; }
		bool IsEmployee { get; }
		bool IsSupplier { get; }
		bool IsSystem { get; }
		bool SupportUser { get; }
		DateTime? PasswordExpirationDate { get; }
		/// <summary>
		/// Kept apart from PasswordExpirationDate; this interface does not say how the flag relates
		/// to that date.
		/// </summary>
		bool IsPasswordExpired { get; }
		IRole MainRole { get; }
		string Name { get; }
		string FirstName { get; }
		string MiddleName { get; }
		string LastName { get; }
		string Pin { get; }
		string Code { get; }

		/// <summary>
		/// Serialized as a Roles array of Role items, but left out of the internal binary
		/// transport.
		/// </summary>
		[XmlArray("Roles")]
		[XmlArrayItem("Role")]
		[BrarovoEntityIgnore(SerializableNamingTransport.InternalBinary)]
		IEnumerable<IRole> Roles { get; }
		UserType Type { get; }
		bool DontAllowOperationsWithoutCard { get; }

		Brarovo.Data.User ConvertTo();

		IClientPriceCategory PriceCategory { get; }
		ICookingPlaceType CookWorkPlace { get; }

		/// <summary>
		/// Признак пользователя из определённого контекста. Пользователь видим и доступен всем Front-приложениям как анонимный пользователь.
		/// </summary>
		bool OnlyForPlugins { get; }
		string CellPhone { get; }
		string Email { get; }
		/// <summary>
		/// Присутствует ли работник в текущем подразделении(т.е. в подразделении терминала) (основное или вторичное подр-е)
		/// </summary>
		bool AssignedToCurrentDepartment { get; }
		string LegalAddress { get; }
		string TaxpayerIdNumber { get; }
		string AccountingReasonCode { get; }
		string Company { get; }
		string BusinessClassificationCode { get; }
		string Bank { get; }
		string SettlementAccount { get; }
		string Bik { get; }
		string CorrespondentAccount { get; }
		string Snils { get; }
		Dictionary<string, string> PublicExternalData { get; }

		[BrarovoEntityIgnore]
		FfdAgentType FfdAgentType { get; }

		/// <summary>
		/// Checks a permission in the context of the role passed in; unlike IRole.Allowed, it is
		/// not marked XmlIgnore.
		/// </summary>
		[BrarovoEntityIgnore]
		bool Allowed(Permission permission, IRole currentRole);
	}
}
