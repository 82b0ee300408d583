using System;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Data
{
    public class PersonalDataConsentTests
    {
        private static readonly DateTime From = new DateTime(2026, 1, 1);
        private static readonly DateTime To = new DateTime(2026, 7, 1);

        [Fact]
        public void ConsentHoldsFromItsFirstDayUntilItsEndDayExclusive()
        {
            Assert.Same(PersonalDataConsent.VALID_CONSENT, Determine(From, true, From, To, null, null));
            Assert.Same(PersonalDataConsent.EXPIRED_CONSENT, Determine(To, true, From, To, null, null));
            Assert.Same(PersonalDataConsent.REVOKED_CONSENT, Determine(From, false, From, To, null, null));
        }

        [Fact]
        public void ProcessingWithoutConsentIsSuspendedAtTheEndOfItsPeriod()
        {
            Assert.Same(PersonalDataConsent.AWAITING_CONSENT_PROCESSING, Determine(From, null, null, null, From, To));
            Assert.Same(PersonalDataConsent.SUSPENDED_PROCESSING, Determine(To, null, null, null, From, To));
        }

        [Fact]
        public void HalfSetOrBothPeriodsAreInvalidAndAnonymizedDataWinsOverAll()
        {
            Assert.Same(PersonalDataConsent.INVALID, Determine(From, true, From, null, null, null));
            Assert.Same(PersonalDataConsent.INVALID, Determine(From, true, From, To, From, To));
            Assert.Same(PersonalDataConsent.ANONYMIZED, PersonalDataConsentExtension.DetermineConsentStatus(
                true, From, PersonalDataStatus.ANONYMIZED, true, From, To, null, null));
        }

        private static PersonalDataConsent Determine(DateTime now, bool? consent, DateTime? consentFrom,
            DateTime? consentTo, DateTime? processingFrom, DateTime? processingTo)
        {
            return PersonalDataConsentExtension.DetermineConsentStatus(true, now, PersonalDataStatus.PROVIDED,
                consent, consentFrom, consentTo, processingFrom, processingTo);
        }
    }
}
