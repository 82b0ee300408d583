extern alias IxteMexApiV8;
using System;
using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;

namespace IxteMex.Api.V8
{
  /// <summary>
  /// Класс, реализующий <see cref="IOperationDataContext"/> для плагинов
  /// </summary>
  internal sealed partial class PluginOperationDataContext : DisconnectableMarshalByRefObject, IOperationDataContext
  {
    /// <summary>
    /// Host context that every custom data call on this object is forwarded to.
    /// </summary>
    private readonly Brarovo.CashServer.Services.IOperationDataContext brarovoContext;

    [Obsolete("Не поддерживается в .NET")] 
    public static PluginOperationDataContext CreateInObsoleteWay(Brarovo.CashServer.Services.IOperationDataContext context)
    {
      return new PluginOperationDataContext(context);
    }

    /// <summary>
    /// Private, so instances come only from CreateInObsoleteWay. The context is kept as given, with
    /// no null check.
    /// </summary>
    private PluginOperationDataContext(Brarovo.CashServer.Services.IOperationDataContext context)
    {
      this.brarovoContext = context;
    }

#if REPEAT_OF_PluginOperationDataContext_GetCustomData // a repeat: PluginOperationDataContext.GetCustomData is built in PluginOperationDataContext.CustomData.cs
    /// <inheritdoc />
    public string GetCustomData()
    {
      return brarovoContext.GetCustomData();
    }
#endif

#if REPEAT_OF_PluginOperationDataContext_SetCustomData // a repeat: PluginOperationDataContext.SetCustomData is built in PluginOperationDataContext.CustomData.cs
    /// <inheritdoc />
    public void SetCustomData(string value)
    {
      brarovoContext.SetCustomData(value);
    }
#endif
  }
}
