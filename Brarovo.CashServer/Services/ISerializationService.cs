using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System.Xml.Serialization;

namespace Brarovo.CashServer.Services {
  /// <summary> Сервис сериализации и десериализации объектов </summary>
  public interface ISerializationService {
    /// <summary> Десериализовать экземпляр сущности </summary>
    /// <typeparam name="T"> Тип сущности </typeparam>
    /// <param name="serializedEntity"> Сереализованные данные сущности </param>
    /// <returns> Десериализованная сущность </returns>
    T FromXml<T>(string serializedEntity) where T: class;

    /// <summary> Десериализовать экземпляр сущности </summary>
    /// <typeparam name="T"> Тип сущности </typeparam>
    /// <param name="serializedEntity"> Сереализованные данные сущности </param>
    /// <param name="entitiesCache"> Контекст десериализации </param>
    /// <returns> Десериализованная сущность </returns>
    T FromXml<T>(string serializedEntity, IDeserializationContext entitiesCache) where T: class;

    /// <summary> Десериализовать экземпляр сущности </summary>
    /// <param name="serializedEntity"> Сереализованные данные сущности </param>
    /// <param name="type"> Тип сущности </param>
    /// <param name="entitiesCache"> Контекст десериализации </param>
    /// <returns> Десериализованная сущность </returns>
    object FromXml(string serializedEntity, System.Type type, IDeserializationContext entitiesCache);

    /// <summary> Сериализовать экземпляр сущность </summary>
    /// <param name="instance"> Сущность </param>
    /// <returns> Сериализованная сущность </returns>
    string ToXml(object instance);

    /// <summary> Сериализовать экземпляр сущность </summary>
    /// <param name="instance"> Сущность </param>
    /// <param name="name"> Корневой элемент </param>
    /// <returns> Сериализованная сущность </returns>
    string ToXml(object instance, string name);

    /// <summary> Сериализовать экземпляр сущность с отступами </summary>
    /// <param name="instance"> Сущность </param>
    /// <param name="name"> Корневой элемент </param>
    /// <returns> Сериализованная сущность </returns>
    /// <remarks> Для повышения читабельности в отчётах </remarks>
    string ToFancyXml(object instance, string name);
  }
}
