/*
 * Bit flags for the sessions a plugin config page requires; All combines both.
 */
using System;

namespace IxteMex.Controllers
{
    [Flags]
    public enum PluginConfigPageRequirements
    {
        PersonalSession = 1 << 0,
        CafeSession = 1 << 1,
        All = PersonalSession | CafeSession
    }
}
