/*
 * Takes a snapshot of the current time, user, group, cafe setup, corporate properties and local
 * terminal at construction. Cheque code then reads values that stay fixed for the object's
 * lifetime instead of querying services repeatedly. The public constructor takes the user from the
 * active session. The internal constructor takes the user from its caller. Both read all other
 * values from the same configuration sources.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Views.Cheques
{
    public sealed class ChequeCommonData
    {
        private readonly DateTime currentTime;
        private readonly IUser currentUser;
        private readonly IGroup group;
        private readonly ICafeSetup cafeSetup;
        private readonly IFrontCorporatedProperties corporatedProps;
        private readonly ITerminal currenTerminal;

        public ChequeCommonData()
        {
            // Local time, captured once, so every later read returns the same moment.
            currentTime = DateTime.Now;
            var svcFactory = ServiceFactory.Instance;

            var currentSession = svcFactory.CurrentUser.ActiveSession;
            // When there is no active session, CurrentUser is null rather than an exception being
            // thrown.
            currentUser = currentSession == null ? null : currentSession.User;

            var configService = svcFactory.Config;
            group = configService.Group.Current;
            cafeSetup = configService.CafeSetup.Instance;
            corporatedProps = configService.CorporatedProps;
            currenTerminal = svcFactory.LocalDevices.LocalTerminal;
        }

        internal ChequeCommonData(IUser currentUser)
        {
            currentTime = DateTime.Now;

            // The user is taken as given, possibly null, and no active-session lookup is made.
            this.currentUser = currentUser;

            var svcFactory = ServiceFactory.Instance;
            var configService = svcFactory.Config;
            group = configService.Group.Current;
            cafeSetup = configService.CafeSetup.Instance;
            corporatedProps = configService.CorporatedProps;
            currenTerminal = svcFactory.LocalDevices.LocalTerminal;
        }

        internal DateTime CurrentTime
        {
            get { return currentTime; }
        }
        internal IUser CurrentUser
        {
            get { return currentUser; }
        }
        internal IGroup Group
        {
            get { return group; }
        }
        internal ICafeSetup CafeSetup
        {
            get { return cafeSetup; }
        }
        internal IFrontCorporatedProperties CorporatedProps
        {
            get { return corporatedProps; }
        }
        internal ITerminal CurrenTerminal
        {
            get { return currenTerminal; }
        }
    }
}
