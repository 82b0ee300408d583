using System;
using System.Security.Cryptography;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Сущность для хранения информации о ключах плагинов.
  /// </summary>
  [DataClass("PluginValidationPublicKey")]
  public class PluginValidationPublicKey
  {
    private string name;
    private string data;
    private string algorithmType;

    /// <summary>
    /// Parameterless constructor for data loading.
    /// </summary>
    protected PluginValidationPublicKey()
    {

    }

    /// <summary>
    /// Инициализирует новый экземпляр <see cref="PluginValidationPublicKey"/>.
    /// </summary>
    public PluginValidationPublicKey(string data)
    {
      this.data = data;
    }

    /// <summary>
    /// Имя ключа.
    /// </summary>
    public String Name
    {
      get { return name; }
      set { name = value; }
    }

    /// <summary>
    /// Информация ключа.
    /// </summary>
    public String Data
    {
      get { return data; }
      set { data = value; }
    }

    /// <summary>
    /// Тип алгоритма ключа.
    /// </summary>
    public String AlgorithmType
    {
      get { return algorithmType; }
      set { algorithmType = value; }
    }
  }
}
