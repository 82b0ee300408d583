/*
 * Supplies the cheque settings a print template reads, and it reads them from a ChequeCommonData
 * instance on every property access instead of copying them. The header and footer come from the
 * cafe setup, the user, group and enterprise names and the current time come from other members of
 * the data, and both currency names come from the static CurrencyHelper rather than from the data.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Brarovo.Framework.Common.Currency;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;

namespace IxteMex.Views.Cheques.Xslt
{
    public sealed class ChequeSettings : IChequeSettings
    {
        private readonly ChequeCommonData data;

        public ChequeSettings(ChequeCommonData data)
        {
            // Rejecting null here lets every getter dereference data without its own check. Only
            // CurrentUser is treated as optional, so UserName yields null when no user is set.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            this.data = data;
        }

        public string ChequeHeader
        {
            get
            {
                return data.CafeSetup.BillHeader;
            }
        }

        public string ChequeFooter
        {
            get
            {
                return data.CafeSetup.BillFooter;
            }
        }

        public string UserName
        {
            get
            {
                return data.CurrentUser != null ? data.CurrentUser.Name : null;
            }
        }

        public string GroupName
        {
            get
            {
                return data.Group.Name;
            }
        }

        public string CurrencyName
        {
            [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
            get
            {
                return CurrencyHelper.GetCurrencyNameType(CurrencyHelper.Case.Nominative).ToUpper();
            }
        }

        public string ShortCurrencyName
        {
            get
            {
                return CurrencyHelper.GuiCurrencyName;
            }
        }

        public DateTime Now
        {
            get
            {
                return data.CurrentTime;
            }
        }

        public string EnterpriseName
        {
            get
            {
                return data.CorporatedProps.LegalName;
            }
        }
    }
}
