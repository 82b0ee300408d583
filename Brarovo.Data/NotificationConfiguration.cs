/*
 * Holds one persisted set of notification settings: SMTP connection and mail-addressing values,
 * switches for email and HTTP notification, and per-severity and per-department limit maps. Every
 * value is a plain field behind a get/set property, with no validation and no coupling between
 * values. The full constructor fills only the SMTP and mail fields, so the switches, the HTTP
 * target and the three maps keep their initial values unless they are set afterwards.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[RootEntity]
	[DataClass("NotificationConfiguration")]
    public class NotificationConfiguration: PersistedEntity
    {
        public int SmtpPort
        {
            get { return smtpPort; }
            set { smtpPort = value; }
        }

        public string SmtpHost
        {
            get { return smtpHost; }
            set { smtpHost = value; }
        }

        public bool Auth
        {
            get { return auth; }
            set { auth = value; }
        }

        public string SmtpUser
        {
            get { return smtpUser; }
            set { smtpUser = value; }
        }

        public string SmtpPassword
        {
            get { return smtpPassword; }
            set { smtpPassword = value; }
        }

        public string To
        {
            get { return to; }
            set { to = value; }
        }

        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        public string Cc
        {
            get { return cc; }
            set { cc = value; }
        }

        public bool UseSSL
        {
            get { return useSSL; }
            set { useSSL = value; }
        }

        public bool EmailNotificationEnabled
        {
            get { return emailNotificationEnabled; }
            set { emailNotificationEnabled = value; }
        }

        public bool HttpNotificationEnabled
        {
            get { return httpNotificationEnabled; }
            set { httpNotificationEnabled = value; }
        }

        public string HttpNotificationAddress
        {
            get { return httpNotificationAddress; }
            set { httpNotificationAddress = value; }
        }

        /// <summary>
        /// Keys are ProblemSeverity values, and a severity with no entry has no value here. The
        /// whole map is null until assigned, since no constructor creates it.
        /// </summary>
        public Dictionary<ProblemSeverity, long> MinimumPeriod
        {
            get { return minimumPeriod; }
            set { minimumPeriod = value; }
        }

        public Dictionary<ProblemSeverity, int> MaximumNotificationsPerDay
        {
            get { return maximumNotificationsPerDay; }
            set { maximumNotificationsPerDay = value; }
        }

        /// <summary>
        /// Lookups rely on DepartmentEntity's own equality and hashing for keys.
        /// </summary>
        public Dictionary<DepartmentEntity, int> DaysWithoutSalesLimits
        {
            get { return daysWithoutSalesLimits; }
            set { daysWithoutSalesLimits = value; }
        }

        protected NotificationConfiguration()
        {
        }

        /// <summary>
        /// Stores the arguments as given, with no null or range checks; SmtpPort, for example,
        /// keeps 0 or a negative number unchanged.
        /// </summary>
        public NotificationConfiguration(Guid id, int smtpPort, string smtpHost, bool auth, string smtpUser, 
            string smtpPassword, string to, string subject, string cc, bool useSSL):base(id)
        {
            this.smtpPort = smtpPort;
            this.smtpHost = smtpHost;
            this.auth = auth;
            this.smtpUser = smtpUser;
            this.smtpPassword = smtpPassword;
            this.to = to;
            this.subject = subject;
            this.cc = cc;
            this.useSSL = useSSL;
        }
        
        /// <summary>
        /// Sets only the identity, so the SMTP strings stay null, SmtpPort stays 0, and Auth and
        /// UseSSL stay false.
        /// </summary>
        public NotificationConfiguration(Guid id):base(id)
        {
            
        }
		
        private int smtpPort;

        private string smtpHost;

        private bool auth;

        private string smtpUser;

        private string smtpPassword;

        private string to;

        private string subject;

        private string cc;

        private bool useSSL;

        [HasDefaultValue]
        private bool emailNotificationEnabled;

        /// <summary>
        /// Field initializers run for every constructor, so each new instance starts with HTTP
        /// notification on, email notification off and a preset HTTP address.
        /// </summary>
        [HasDefaultValue]
        private bool httpNotificationEnabled = true;

        [HasDefaultValue]
        private string httpNotificationAddress = "https://crash-reports.example/crash.php";

        private Dictionary<ProblemSeverity, long> minimumPeriod;

        private Dictionary<ProblemSeverity, int> maximumNotificationsPerDay;

        private Dictionary<DepartmentEntity, int> daysWithoutSalesLimits;
    }
}
