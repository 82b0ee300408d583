/*
 * Exposes one shared CallerDeterminator, built with userInteractive false and created on the first
 * read of Instance.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.Common
{
    internal static class PluginCallerDeterminator
    {
        private static readonly Lazy<CallerDeterminator> Lazy =
            new Lazy<CallerDeterminator>(() => new CallerDeterminator(userInteractive: false));

        public static CallerDeterminator Instance { get { return Lazy.Value; } }
    }
}
