namespace Brarovo.Common.Plugins {
    /// <summary>
    /// Описание настройки с двумя состояниями "выбран" и "не выбран"
    /// </summary>
    public sealed class CheckBox : Setting<bool> {
    }
}
