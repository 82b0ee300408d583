using System;

namespace Brarovo.CashServer.Services.Api
{
    /// <summary>
    /// Дополнительные кнопки, используемое для начисления, списания и управления бонусами для плагинов.
    /// </summary>
    [Serializable]
    public sealed class PluginButton
    {
        public Guid Id { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// Mutable and serializable, so the id and caption can change after construction.
        /// </summary>
        public PluginButton(Guid id, string caption)
        {
            Id = id;
            Caption = caption;
        }
    }
}
