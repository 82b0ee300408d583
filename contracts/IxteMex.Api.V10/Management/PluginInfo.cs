using System;

namespace IxteMex.Api.Management
{
    [Serializable]
    public class PluginInfo
    {
    }
}
