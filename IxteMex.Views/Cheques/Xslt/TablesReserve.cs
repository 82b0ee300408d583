/*
 * Builds the XSLT template model for a table reservation cheque from a reserve, copying every
 * value into read-only fields at construction. Create checks its arguments and wraps the common
 * cheque data in ChequeSettings for the base class. The customer is fetched through
 * ChequeBase.Services.CommonEntities by the reserve's CustomerId and flattened into a
 * ReserveCustomer, and reserved tables are grouped by section into ReservedSection items.
 */
using System.Linq;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Views.Cheques.Xslt {
    internal sealed class TablesReserve : XsltChequeBase,
        IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.ITablesReserve {
        private readonly string type;
        private readonly int number;
        private readonly System.DateTime startTime;
        private readonly System.DateTime endTime;
        private readonly string startDayOfWeekName;
        private readonly System.Collections.Generic.IEnumerable<IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IReservedSection> sections;
        private readonly int guestsCount;
        private readonly string activityType;
        private readonly string comment;
        private readonly IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.ICustomer customer;

        private TablesReserve(
            IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IChequeSettings settings,
            Brarovo.CashServer.Services.Data.IReserve reserve)
            : base(settings) {
            // Looked up by id before any field is set, then read in full by the ReserveCustomer
            // constructor at the end.
            Brarovo.CashServer.Services.Data.ICustomerEntity customerEntity = ChequeBase.Services.CommonEntities.Get<Brarovo.CashServer.Services.Data.ICustomerEntity>(reserve.CustomerId);
            // The type text comes from the localized cheque resources, banquet or ordinary reserve
            // depending on IsBanquet.
            this.type = reserve.IsBanquet ? IxteMex.Localization.Resources.ChequeLocalResources.BanquetReserveType : IxteMex.Localization.Resources.ChequeLocalResources.ReserveReserveType;
            this.number = reserve.Number;
            this.startTime = reserve.DateTime;
            // Reads StartTime, which returns startTime, so this must stay after that field is
            // assigned; for example a 19:00 start with a two-hour Duration gives an EndTime of
            // 21:00.
            this.endTime = this.StartTime + reserve.Duration;
            // The day name uses the current UI culture at the moment of construction, so it
            // follows the thread's UI language rather than anything in the reserve.
            this.startDayOfWeekName = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.GetDayName(this.StartTime.DayOfWeek);
            this.guestsCount = reserve.GuestsCount;
            this.activityType = reserve.ActivityType;
            this.comment = reserve.Comment;
            // Reserved tables are grouped by their own sections, in the order the sections first
            // appear. ToList fixes the result so that templates reading it twice get the same items.
            this.sections = reserve.ReservedTables.GroupBy(table => table.GetSection()).Select(group => new ReservedSection(group.Key, group)).ToList<ReservedSection>();
            this.customer = new ReserveCustomer(customerEntity);
        }

        public string Type {
            get { return this.type; }
        }

        public int Number {
            get { return this.number; }
        }

        public System.DateTime StartTime {
            get { return this.startTime; }
        }

        public System.DateTime EndTime {
            get { return this.endTime; }
        }

        public string StartDayOfWeekName {
            get { return this.startDayOfWeekName; }
        }

        public System.Collections.Generic.IEnumerable<IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IReservedSection> Sections {
            get { return this.sections; }
        }

        public int GuestsCount {
            get { return this.guestsCount; }
        }

        public string ActivityType {
            get { return this.activityType; }
        }

        public string Comment {
            get { return this.comment; }
        }

        public IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.ICustomer Customer {
            get { return this.customer; }
        }

        /// <summary>
        /// Both arguments must be non-null; the settings are built from the common data here, so
        /// callers pass data rather than settings.
        /// </summary>
        internal static IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.ITablesReserve Create(ChequeCommonData data, Brarovo.CashServer.Services.Data.IReserve reserve) {
            if (data == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("data");
                throw exc;
            }
            if (reserve == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("reserve");
                throw exc;
            }
            return new TablesReserve(new ChequeSettings(data), reserve);
        }

        /// <summary>
        /// Holds one section's name and its tables as a single string.
        /// </summary>
        private sealed class ReservedSection : IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IReservedSection {
            private readonly string name;
            private readonly string tables;

            internal ReservedSection(Brarovo.CashServer.Services.Data.IRestaurantSection section, System.Collections.Generic.IEnumerable<Brarovo.CashServer.Services.Data.ITable> sectionTables) {
                this.name = section.Name;
                // Table numbers are joined with a comma and a space, so tables 3 and 5 give "3,
                // 5".
                this.tables = string.Join(", ", sectionTables.Select(table => table.Num));
            }

            public string Name {
                get { return this.name; }
            }

            public string Tables {
                get { return this.tables; }
            }
        }

        /// <summary>
        /// Flattens a customer entity into the fields the reserve cheque shows.
        /// </summary>
        private sealed class ReserveCustomer : IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.ICustomer {
            private readonly string name;
            private readonly string surname;
            private readonly System.Collections.Generic.IEnumerable<string> phoneNumbers;
            private readonly string comment;

            internal ReserveCustomer(Brarovo.CashServer.Services.Data.ICustomer customer) {
                this.name = customer.Name;
                this.surname = customer.Surname;
                // Each phone number is converted to international format, and ToList fixes the
                // list once so templates do not redo the conversion.
                this.phoneNumbers = customer.Phones.Select(phone => Brarovo.Framework.Common.Phone.PhoneUtils.ConvertToInternationalFormat(phone.Number)).ToList<string>();
                this.comment = customer.Comment;
            }

            public string Name {
                get { return this.name; }
            }

            public string Surname {
                get { return this.surname; }
            }

            public System.Collections.Generic.IEnumerable<string> PhoneNumbers {
                get { return this.phoneNumbers; }
            }

            /// <summary>
            /// Reserve cheques carry no discount card type, so this is null for every
            /// ReserveCustomer.
            /// </summary>
            public string DiscountCardType {
                get { return null; }
            }

            public string Comment {
                get { return this.comment; }
            }
        }
    }
}
