/*
 * Prints, for one cash shift, the cash and non-cash sums per cashier in each cash drawer holder of
 * the shift's register, with subtotals per drawer and a grand total for the register. The
 * constructor fixes the shift and its register. Calculate captures the terminal name, the current
 * user name and a map from each drawer holder to per-user sum pairs. GetMarkup renders that map,
 * so Calculate must run first. In each pair First is printed as cash and Second as non-cash, and
 * the report is skipped in summaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags.Xml;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data.Reports;
using IxteMex.PrintTemplates;

namespace Brarovo.CashServer.Reports
{
    internal sealed class CashDrawersReport : Report
    {
        private readonly ICafeSession cafeSession;
        private string terminalName;
        private string currentUser;
        /// <summary>
        /// Per drawer holder, a map from user id to a pair whose First is the cash sum and Second
        /// the non-cash sum, as built in Calculate.
        /// </summary>
        private IDictionary<ICashDrawerHolder, IDictionary<Guid, Pair<decimal, decimal>>> cashDrawerHoldersWithUserIdsAndSums;

        public CashDrawersReport( ICafeSession cafeSession )
        {
            if( cafeSession == null )
            {
                throw new ArgumentNullException( "cafeSession" );
            }
            this.cafeSession = cafeSession;

            // Assigning through the inherited CashRegister property ties the report to the shift's
            // own register.
            CashRegister = cafeSession.CashRegister;
        }

        public override string Id => "CASH_DRAWERS_REPORT";

        public override string Name => ReportLocalResources.CashDrawersReportName;

        public override bool IsIgnoredInSummary => true;

        public override void Calculate()
        {
            var group = ServiceFactory.Instance.Config.Group.Current;
            terminalName = String.Format( ReportLocalResources.TerminalNumberNamePattern,
                                          CashRegister.Number,
                                          group.Name );
            // An empty name is used when no user session is active.
            currentUser = Services.CurrentUser.ActiveSession == null ? string.Empty : Services.CurrentUser.ActiveSession.User.Name;

            // One entry per holder returned for the register; a holder without a cash drawer
            // passes a null id to the shift's sum query.
            cashDrawerHoldersWithUserIdsAndSums = Services.CashDrawers
                .GetAllCashDrawerHolders( CashRegister )
                .ToDictionary( cashDrawerHolder => cashDrawerHolder,
                               cashDrawerHolder => cafeSession.GetTransactionCashAndNonCashSum( cashDrawerHolder.CashDrawer?.Id ) );
        }

        public override XElement GetMarkup()
        {
            var doc = new Doc();

            foreach( var e in GetCustomHeader() )
            {
                // Each custom header element is split and centered, followed by a blank line.
                doc.Add( new Center( new Split( e ) ), new Np() );
            }
            doc.Add( new Center( Name ) );
            doc.Add( new Np() );
            doc.Add( new Pair( ReportLocalResources.HeadTerminal, terminalName, true ) );
            doc.Add( new Pair( ReportLocalResources.HeadCashRegisterShift, cafeSession.Number.ToString() ) );
            doc.Add( new Pair( ReportLocalResources.HeadCashRegisterShiftOpened, PrintUtils.FormatLongDateTime( cafeSession.OpenDate ) ) );
            doc.Add( new Pair( ReportLocalResources.HeadCurrentTime, PrintUtils.FormatLongDateTime( CurrentDateTime ) ) );
            doc.Add( new Pair( ReportLocalResources.HeadCurrentUser, currentUser, true ) );
            doc.Add( new Line() );

            decimal totalByCashRegisterCash = 0;
            decimal totalByCashRegisterNonCash = 0;

            // Holders with no user sums are skipped entirely, printing neither a heading nor
            // subtotals.
            foreach( var cashDrawerHolder in cashDrawerHoldersWithUserIdsAndSums.Where( cashDrawerHolder => cashDrawerHolder.Value.Any() ) )
            {
                doc.Add( new Np() );
                doc.Add( new Left( string.Format( ReportLocalResources.CashDrawerNameFormat, cashDrawerHolder.Key.Name ) ) );
                doc.Add( new Np() );

                foreach( var userIdWithSums in cashDrawerHolder.Value )
                {
                    var userId = userIdWithSums.Key;
                    // Every user id must resolve to a known user; a missing one aborts the whole
                    // markup with an exception.
                    var user = Services.ServerEntities.TryGet<IUser>( userId );

                    if( user == null )
                    {
                        throw new InvalidOperationException( "Cannot build cash drawer report, user wasn't found." );
                    }

                    // The cashier line shows cash plus non-cash, so 150 cash and 50 non-cash
                    // prints 200, followed by the two parts on their own lines.
                    doc.Add( new Pair( string.Format( ReportLocalResources.CashierNameFormat, user.Name ), PrintUtils.FormatPrice( userIdWithSums.Value.First + userIdWithSums.Value.Second ) ) );
                    doc.Add( new Left( ReportLocalResources.SumList ) );
                    doc.Add( new Pair( ReportLocalResources.Cash, PrintUtils.FormatPrice( userIdWithSums.Value.First ) ) );
                    doc.Add( new Pair( ReportLocalResources.NonCash, PrintUtils.FormatPrice( userIdWithSums.Value.Second ) ) );

                    doc.Add( new Np() );
                }

                doc.Add( new Line() );
                var totalByCashDrawerSum = cashDrawerHolder.Value.Sum( userIdWithSums => userIdWithSums.Value.First + userIdWithSums.Value.Second );
                doc.Add( new Pair( ReportLocalResources.TotalByCashDrawer, PrintUtils.FormatPrice( totalByCashDrawerSum ) ) );
                doc.Add( new Left( ReportLocalResources.SumList ) );

                var totalByCashRegisterCashLocal = cashDrawerHolder.Value.Sum( userIdWithSums => userIdWithSums.Value.First );
                doc.Add( new Pair( ReportLocalResources.Cash, PrintUtils.FormatPrice( totalByCashRegisterCashLocal ) ) );
                // The non-cash subtotal is derived as the drawer total minus its cash part rather
                // than summed separately.
                doc.Add( new Pair( ReportLocalResources.NonCash, PrintUtils.FormatPrice( totalByCashDrawerSum - totalByCashRegisterCashLocal ) ) );
                doc.Add( new Line() );
                // totalByCashRegisterCash accumulates each drawer's full total and
                // totalByCashRegisterNonCash its cash part; the grand-total lines below print them
                // in those roles.
                totalByCashRegisterCash += totalByCashDrawerSum;
                totalByCashRegisterNonCash += totalByCashRegisterCashLocal;
            }

            // Example: drawers totalling 200 (150 cash) and 100 (40 cash) give a register total of
            // 300, cash 190 and non-cash 300 minus 190, which is 110.
            doc.Add( new Pair( ReportLocalResources.TotalByCashRegister, PrintUtils.FormatPrice( totalByCashRegisterCash ) ) );
            doc.Add( new Left( ReportLocalResources.SumList ) );
            doc.Add( new Pair( ReportLocalResources.Cash, PrintUtils.FormatPrice( totalByCashRegisterNonCash ) ) );
            doc.Add( new Pair( ReportLocalResources.NonCash, PrintUtils.FormatPrice( totalByCashRegisterCash - totalByCashRegisterNonCash ) ) );
            doc.Add( new Line() );
            doc.Add( new Np() );

            return doc;
        }

        public override ReportRequirements Requirements => ReportRequirements.CurrentCafeSessionRequired;

        public override ReportType Type => ReportType.Regular;

        public override string Category => ReportCategories.CashRegister;
    }
}
