using System.Linq;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers
{
    internal sealed partial class CloseCafeSessionController
    {
        private sealed partial class StepPersonalSessions
        {
            /// <summary>
            /// Closes the personal sessions the verification setup picks (GetSessionsToClose), each at
            /// its close time, and sends them to the server; true when there is none or all closed.
            /// </summary>
            private bool ProcessPersonalSessions()
            {
                var sessionsToClose = GetSessionsToClose();
                return !sessionsToClose.Any() || Controller.Services.Users.ClosePersonalSession(sessionsToClose, true);
            }
        }
    }
}
