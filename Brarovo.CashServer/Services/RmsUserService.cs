/*
 * Thin front for employee reports, incentive programs and announcements, each method making one or
 * more blocking remote calls through the service client factory. Every call converts the user with
 * ConvertTo and is given its own fresh deserialization context.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Common.Extensions;
using Brarovo.Data.V3;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.CashServer.Services
{
   internal sealed class RmsUserService : ServiceBase, IRmsUserService
   {
      private ICafeSessionService cafeSessionService;
      private IServiceClientFactory serviceClientFactory;

      public RmsUserService(ICafeSessionService cafeSessionService, IServiceClientFactory serviceClientFactory, IServiceProvider serviceProvider)
         : base(serviceProvider)
      {
         this.cafeSessionService = cafeSessionService;
         this.serviceClientFactory = serviceClientFactory;
      }

      public IList<EmployeeTransactionInfo> GetLastUserTransactions(IUser user, int maximum)
      {
         return serviceClientFactory.EmployeesReportsService.GetLastUserTransactionsInfo(user.ConvertTo(), maximum).CallSync(GetEntitiesCache());
      }

      public Dictionary<DateTime, List<ProgramDescription>> GetProgramDescription(IUser user, Dictionary<DateTime, DateTime> periods)
      {
         // Only periods whose start plus two months is later than now are sent; a period starting
         // three months ago is not requested but still gets an empty list below.
         var intervals = periods.Where(p => p.Key.AddMonths(2) > DateTime.Now).Select(p => new DateInterval(p.Key, p.Value)).ToList();

         var descriptionsRequest = serviceClientFactory.IncentiveService.GetProgramDescriptions(user.ConvertTo(), intervals);
         // Results are keyed by interval start; two returned intervals with the same start would
         // make ToDictionary throw.
         var res = descriptionsRequest.CallSync(GetEntitiesCache()).ToDictionary(p => p.Key.From.GetValueOrFakeDefault(), p => p.Value.ToList());

         // Fills every requested period key missing from the reply with an empty list, so callers
         // can index by any key they passed.
         foreach (var per in periods.Where(per => !res.ContainsKey(per.Key)))
         {
            res.Add(per.Key, new List<ProgramDescription>());
         }

         return res;
      }

      public Dictionary<DateTime, EmployeeTransactionsAggregatedInfo> GetSumsForPeriods(IUser user, Dictionary<DateTime, DateTime> periods)
      {
         // One remote call per period, made in turn; the dictionary keys are the period starts.
         return periods.ToDictionary(period => period.Key, period => serviceClientFactory.EmployeesReportsService.GetEmployeeTransactionTotalsOnDate(user.ConvertTo(), new DateInterval(period.Key, period.Value)).CallSync(GetEntitiesCache()));
      }

      public Dictionary<DateTime, List<PersonalReportRow>> SelectPersonalReportRows(IUser user, Dictionary<DateTime, DateTime> periods)
      {
         return periods.ToDictionary(period => period.Key, period => serviceClientFactory.EmployeesReportsService.SelectPersonalReportRows(user.ConvertTo(), new DateInterval(period.Key, period.Value)).CallSync(GetEntitiesCache()));
      }

      public void RecalculateIncentivePrograms(IEnumerable<IUser> users)
      {
         // Recalculation is limited to the ids of cafe sessions that are not closed yet, for all
         // given users in one call.
         serviceClientFactory.IncentiveService.RecalculateIncentivePrograms(cafeSessionService.GetNotClosedSessions().Select(s => s.Id).ToList(), users.Select(user => user.ConvertTo()).ToList()).CallSync(GetEntitiesCache());
      }

      public List<Announcement> SelectPersonalAnnouncements(IUser user)
      {
         return serviceClientFactory.AnnouncementService.GetAnnouncementsFront(user.ConvertTo()).CallSync(GetEntitiesCache());
      }

      /// <summary>
      /// A new context per call, so no deserialized entities are shared between calls.
      /// </summary>
      private static IDeserializationContext GetEntitiesCache()
      {
         return new DeserializationContext();
      }
   }
}
