namespace IxteMex.Localization.Resources
{
    public class AttendanceLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("AttendanceLocalResources.resx", "IxteMex.Localization.Resources.AttendanceLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string Absence
        {
            get
            {
                return Localizer.GetStringFromResources("Absence");
            }
        }
        public static string AccountModeFull
        {
            get
            {
                return Localizer.GetStringFromResources("AccountModeFull");
            }
        }
        public static string AccountModeFullShortText
        {
            get
            {
                return Localizer.GetStringFromResources("AccountModeFullShortText");
            }
        }
        public static string AccountModeNone
        {
            get
            {
                return Localizer.GetStringFromResources("AccountModeNone");
            }
        }
        public static string AccountModeNoneShortText
        {
            get
            {
                return Localizer.GetStringFromResources("AccountModeNoneShortText");
            }
        }
        public static string AccountModeSchedule
        {
            get
            {
                return Localizer.GetStringFromResources("AccountModeSchedule");
            }
        }
        public static string AccountModeScheduleShortText
        {
            get
            {
                return Localizer.GetStringFromResources("AccountModeScheduleShortText");
            }
        }
        public static string Attendance
        {
            get
            {
                return Localizer.GetStringFromResources("Attendance");
            }
        }
        public static string AttendanceDeletionConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("AttendanceDeletionConfirmation");
            }
        }
        public static string AttendanceTooLongTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("AttendanceTooLongTemplate");
            }
        }
        public static string AttendancesAreAlreadyVerified
        {
            get
            {
                return Localizer.GetStringFromResources("AttendancesAreAlreadyVerified");
            }
        }
        public static string AttendancesCloseServerUnavailable
        {
            get
            {
                return Localizer.GetStringFromResources("AttendancesCloseServerUnavailable");
            }
        }
        public static string AttendancesEditInstructions
        {
            get
            {
                return Localizer.GetStringFromResources("AttendancesEditInstructions");
            }
        }
        public static string Attention
        {
            get
            {
                return Localizer.GetStringFromResources("Attention");
            }
        }
        public static string CantNavigateBackwardServerUnavailable
        {
            get
            {
                return Localizer.GetStringFromResources("CantNavigateBackwardServerUnavailable");
            }
        }
        public static string CantNavigateForwardServerUnavailable
        {
            get
            {
                return Localizer.GetStringFromResources("CantNavigateForwardServerUnavailable");
            }
        }
        public static string CantNavigateVerificationAttendanceDisabled
        {
            get
            {
                return Localizer.GetStringFromResources("CantNavigateVerificationAttendanceDisabled");
            }
        }
        public static string ClosingPersonalSession
        {
            get
            {
                return Localizer.GetStringFromResources("ClosingPersonalSession");
            }
        }
        public static string ComingLate
        {
            get
            {
                return Localizer.GetStringFromResources("ComingLate");
            }
        }
        public static string ConfirmAttendanceCloseTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmAttendanceCloseTitle");
            }
        }
        public static string ConfirmChangingDateIfAttendancesChanged
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmChangingDateIfAttendancesChanged");
            }
        }
        public static string ConfirmClosingSessionIfAttendancesChanged
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmClosingSessionIfAttendancesChanged");
            }
        }
        public static string ConfirmClosingSessionIfServerUnavailable
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmClosingSessionIfServerUnavailable");
            }
        }
        public static string ConfirmEmployeeAttendancesClose
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmEmployeeAttendancesClose");
            }
        }
        public static string ConfirmInactiveEmployeeAttendanceCreation
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmInactiveEmployeeAttendanceCreation");
            }
        }
        public static string DeleteAttendance
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteAttendance");
            }
        }
        public static string EarlyEnd
        {
            get
            {
                return Localizer.GetStringFromResources("EarlyEnd");
            }
        }
        public static string EditAttendance
        {
            get
            {
                return Localizer.GetStringFromResources("EditAttendance");
            }
        }
        public static string ErrorClosingPersonalSession
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorClosingPersonalSession");
            }
        }
        public static string ErrorRetrieveServerDataCannotContinueEdit
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorRetrieveServerDataCannotContinueEdit");
            }
        }
        public static string ErrorSendingDataToServer
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorSendingDataToServer");
            }
        }
        public static string ErrorSessionAlreadyClosed
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorSessionAlreadyClosed");
            }
        }
        public static string ExistOpenCafeSession
        {
            get
            {
                return Localizer.GetStringFromResources("ExistOpenCafeSession");
            }
        }
        public static string Hint
        {
            get
            {
                return Localizer.GetStringFromResources("Hint");
            }
        }
        public static string IncorrectAttendanceLowerEndTimeLimit
        {
            get
            {
                return Localizer.GetStringFromResources("IncorrectAttendanceLowerEndTimeLimit");
            }
        }
        public static string IncorrectAttendanceLowerStartTimeLimit_CurrentCafeSession
        {
            get
            {
                return Localizer.GetStringFromResources("IncorrectAttendanceLowerStartTimeLimit_CurrentCafeSession");
            }
        }
        public static string IncorrectAttendanceLowerStartTimeLimit_PreviousCafeSession
        {
            get
            {
                return Localizer.GetStringFromResources("IncorrectAttendanceLowerStartTimeLimit_PreviousCafeSession");
            }
        }
        public static string IncorrectAttendanceUpperEndTimeLimit
        {
            get
            {
                return Localizer.GetStringFromResources("IncorrectAttendanceUpperEndTimeLimit");
            }
        }
        public static string IncorrectAttendanceUpperStartTimeLimit
        {
            get
            {
                return Localizer.GetStringFromResources("IncorrectAttendanceUpperStartTimeLimit");
            }
        }
        public static string IntersectingAttendancesTime
        {
            get
            {
                return Localizer.GetStringFromResources("IntersectingAttendancesTime");
            }
        }
        public static string MoreThanSomeDaysTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("MoreThanSomeDaysTemplate");
            }
        }
        public static string NoDate
        {
            get
            {
                return Localizer.GetStringFromResources("NoDate");
            }
        }
        public static string NotConfirmed
        {
            get
            {
                return Localizer.GetStringFromResources("NotConfirmed");
            }
        }
        public static string NotConfirmedShortText
        {
            get
            {
                return Localizer.GetStringFromResources("NotConfirmedShortText");
            }
        }
        public static string RetrieveServerDataError
        {
            get
            {
                return Localizer.GetStringFromResources("RetrieveServerDataError");
            }
        }
        public static string RetrievingServerData
        {
            get
            {
                return Localizer.GetStringFromResources("RetrievingServerData");
            }
        }
        public static string SendingServerData
        {
            get
            {
                return Localizer.GetStringFromResources("SendingServerData");
            }
        }
        public static string ServerUnavailable
        {
            get
            {
                return Localizer.GetStringFromResources("ServerUnavailable");
            }
        }
        public static string SomeAttendancesTooLongTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("SomeAttendancesTooLongTemplate");
            }
        }
        public static string SomeCloseAttendancesOfEmployeeTooLongTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("SomeCloseAttendancesOfEmployeeTooLongTemplate");
            }
        }
        public static string SomeOpenAttendancesOfEmployeeTooLongTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("SomeOpenAttendancesOfEmployeeTooLongTemplate");
            }
        }
        public static string TotalAttendancesLengthOfEmployeeTooLongForPositionTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("TotalAttendancesLengthOfEmployeeTooLongForPositionTemplate");
            }
        }
        public static string TotalAttendancesLengthTooLongForPositionTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("TotalAttendancesLengthTooLongForPositionTemplate");
            }
        }
        public static string UnableToEditConfirmedAttendance
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToEditConfirmedAttendance");
            }
        }
        public static string UnableToEditOpenAttendance
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToEditOpenAttendance");
            }
        }
        public static string ViolationDisplayFormatHoursMinutes
        {
            get
            {
                return Localizer.GetStringFromResources("ViolationDisplayFormatHoursMinutes");
            }
        }
        public static string ViolationDisplayFormatMinutesOnly
        {
            get
            {
                return Localizer.GetStringFromResources("ViolationDisplayFormatMinutesOnly");
            }
        }
        public static string ViolationsDisplayFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ViolationsDisplayFormat");
            }
        }
        public static string WholeDayWordPluralForms
        {
            get
            {
                return Localizer.GetStringFromResources("WholeDayWordPluralForms");
            }
        }
    }
}
