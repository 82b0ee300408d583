using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Data.Entities;

namespace Brarovo.CashServer.Data
{
    public sealed partial class User
    {
        /// <summary>
        /// The user type flags of the three per-kind booleans.
        /// </summary>
        public static UserType GetUserType(bool employee, bool client, bool supplier)
        {
            return (employee ? UserType.EMPLOYEE : UserType.NONE)
                | (client ? UserType.CLIENT : UserType.NONE)
                | (supplier ? UserType.SUPPLIER : UserType.NONE);
        }

        /// <summary>
        /// Takes the user's state from the office server's user; roles are set apart by SetRoles.
        /// </summary>
        public void ConvertFrom(Brarovo.Data.User source, IDeserializationContext cache)
        {
            ReadSimplePermissionOwnerFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            FirstName = source.FirstName;
            MiddleName = source.MiddleName;
            LastName = source.LastName;
            Pin = source.Pin;
            ExternalPin = source.ExternalPin;
            Code = source.Code;
            CellPhone = source.CellPhone;
            Email = source.Email;
            ActivationDate = ToDateTime(source.ActivationDate);
            DeactivationDate = ToDateTime(source.DeactivationDate);
            Type = GetUserType(source.Employee, source.Client, source.Supplier);
            IsSystem = source.System;
            SupportUser = source.SupportUser;
            OnlyForPlugins = source.PluginUser;
            NonSubstitutedCard = source.AuthCard?.Slip ?? string.Empty;
            PasswordExpirationDate = source.PasswordExpirationDate;
            MainRole = cache.GetServerEntityForIfNotNull<Role, Brarovo.Data.Role>(source.MainRole);
            DontAllowOperationsWithoutCard = source.DontAllowOperationsWithoutCard;
            PriceCategory = cache.GetServerEntityForIfNotNull<ClientPriceCategory, Brarovo.Data.ClientPriceCategory>(source.PriceCategory);
            var departmentId = ServerEntity.Services.Config.CorporatedProps.DepartmentId;
            AssignedToCurrentDepartment = source.AssignedToDepartments != null
                && source.AssignedToDepartments.Any(department => department.Id == departmentId);
            LegalAddress = source.LegalAddress;
            TaxpayerIdNumber = source.TaxpayerIdNumber;
            AccountingReasonCode = source.AccountingReasonCode;
            Company = source.Company;
            BusinessClassificationCode = source.BusinessClassificationCode;
            Bank = source.Bank;
            SettlementAccount = source.SettlementAccount;
            Bik = source.Bik;
            CorrespondentAccount = source.CorrespondentAccount;
            Snils = source.Snils;
            CookWorkPlace = cache.GetServerEntityForIfNotNull<CookingPlaceType, Brarovo.Data.CookingPlaceType>(source.CookWorkPlace);
            PublicExternalData = source.PublicExternalData ?? new Dictionary<string, string>();
            FfdAgentType = source.FfdAgentType;
        }

        private static DateTime? ToDateTime(DateInfo date)
        {
            return date == null ? null : new DateTime(date.Year, date.Month, date.Day);
        }
    }
}
