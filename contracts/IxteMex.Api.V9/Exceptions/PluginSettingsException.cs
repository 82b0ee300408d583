using System;

namespace IxteMex.Api.Exceptions
{
    public class PluginSettingsException : Exception
    {
    }
}
