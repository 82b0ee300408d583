/*
 * Derives a personal-data consent state from a record's status, whether consent is required, the
 * consent flag, and two date windows, one for consent and one for processing. Checks run in a
 * fixed order and the first match wins, so reordering them changes results.
 */
using System;
using Brarovo.Data;

namespace Brarovo.Common.Extensions
{
    public static class PersonalDataConsentExtension
    {
        /// <remarks>
        /// Определяет статус согласия на основе комбинации параметров.
        /// </remarks>
        public static PersonalDataConsent DetermineConsentStatus(
            bool isPdpConsentRequired,
            DateTime now,
            PersonalDataStatus status,
            bool? consent,
            DateTime? consentDateFrom,
            DateTime? consentDateTo,
            DateTime? processingDateFrom,
            DateTime? processingDateTo)
        {
            // An anonymized or NONE status wins even when consent is not required.
            if (ReferenceEquals(status, PersonalDataStatus.ANONYMIZED) || ReferenceEquals(status, PersonalDataStatus.NONE))
            {
                return PersonalDataConsent.ANONYMIZED;
            }

            if (!isPdpConsentRequired)
            {
                // null means no consent state applies.
                return null;
            }

            bool consentActive = consentDateFrom.HasValue && consentDateTo.HasValue;
            bool processingActive = processingDateFrom.HasValue && processingDateTo.HasValue;

            // A window with only one of its two dates set is malformed, for example
            // consentDateFrom set while consentDateTo is null.
            if ((!consentDateFrom.HasValue ^ !consentDateTo.HasValue) || (!processingDateFrom.HasValue ^ !processingDateTo.HasValue))
            {
                return PersonalDataConsent.INVALID;
            }

            // With no window at all, only the flag decides, whether it is unset, true or false.
            if (!consentActive && !processingActive)
            {
                if (!consent.HasValue)
                {
                    return PersonalDataConsent.MISSING_CONSENT_FLAG;
                }
                else if (consent == true)
                {
                    return PersonalDataConsent.MISSING_CONSENT_DATES;
                }
                else
                {
                    return PersonalDataConsent.DENIED_CONSENT;
                }
            }

            // Having both windows at once is contradictory.
            if (consentActive && processingActive)
            {
                return PersonalDataConsent.INVALID;
            }

            if (processingActive)
            {
                if (consent == false)
                {
                    return PersonalDataConsent.DENIED_CONSENT;
                }

                // Before processingDateFrom there is no consent window here, so control falls
                // through to INVALID at the end.
                if (now >= processingDateFrom)
                {
                    if (now < processingDateTo)
                    {
                        return PersonalDataConsent.AWAITING_CONSENT_PROCESSING;
                    }

                    return PersonalDataConsent.SUSPENDED_PROCESSING;
                }
            }

            // Windows are half-open. From 10:00 to 12:00 with consent true gives VALID_CONSENT at
            // 11:59 and EXPIRED_CONSENT at 12:00, and a time before the start falls through to
            // INVALID.
            if (consentActive)
            {
                if (!consent.HasValue)
                {
                    return PersonalDataConsent.INVALID;
                }

                if (consent == true)
                {
                    if (now >= consentDateFrom)
                    {
                        if (now < consentDateTo)
                        {
                            return PersonalDataConsent.VALID_CONSENT;
                        }
                        else
                        {
                            return PersonalDataConsent.EXPIRED_CONSENT;
                        }
                    }
                }
                else
                {
                    // A false flag gives REVOKED_CONSENT whatever the current time.
                    return PersonalDataConsent.REVOKED_CONSENT;
                }
            }

            return PersonalDataConsent.INVALID;
        }
    }
}
