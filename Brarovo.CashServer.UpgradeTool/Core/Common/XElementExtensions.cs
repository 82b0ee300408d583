using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Brarovo.CashServer.UpgradeTool.Core.Common
{
    /// <summary>
    /// Reading and changing entity XML as the front serializer writes it: a collection holds one
    /// "i" element per item, a dictionary a "k" and a "v" element per entry, "cls" names the
    /// class of a value and "eid" the id of an entity. An entity written once in a document is
    /// referred to elsewhere by an element that carries only its "eid" (and "cls").
    /// </summary>
    public static class XElementExtensions
    {
        private const string ClassAttribute = "cls";
        private const string IdAttribute = "eid";
        private const string ItemElement = "i";
        private const string KeyElement = "k";
        private const string ValueElement = "v";

        /// <summary>Items of the collection held by this element.</summary>
        public static IEnumerable<XElement> GetList(this XElement collection) => collection.Elements(ItemElement);

        /// <summary>Items of the collection in the child <paramref name="name"/>; empty when it is missing.</summary>
        public static IEnumerable<XElement> GetList(this XElement xml, string name) =>
            xml.Element(name)?.GetList() ?? Enumerable.Empty<XElement>();

        /// <summary>Adds an item with the given value to the collection held by this element.</summary>
        public static void AddListElement(this XElement collection, object value) =>
            collection.Add(new XElement(ItemElement, value));

        /// <summary>
        /// Key and value elements of the dictionary in the child <paramref name="name"/>, in
        /// stored order; null when there is no such child.
        /// </summary>
        public static Dictionary<XElement, XElement> GetDictionary(this XElement xml, string name)
        {
            var dictionaryElement = xml.Element(name);
            if (dictionaryElement == null)
                return null;
            var result = new Dictionary<XElement, XElement>();
            XElement key = null;
            foreach (var element in dictionaryElement.Elements())
            {
                if (element.Name == KeyElement)
                    key = element;
                else if (element.Name == ValueElement && key != null)
                    result[key] = element;
            }
            return result;
        }

        /// <summary>
        /// Entities of the collection <paramref name="name"/>. An item that only refers to an
        /// entity is replaced by the element that holds the entity, looked up in
        /// <paramref name="root"/> (this element when null).
        /// </summary>
        public static IEnumerable<XElement> GetEntities(this XElement xml, string name, XElement root = null)
        {
            var scope = root ?? xml;
            foreach (var item in xml.GetList(name))
            {
                var id = item.GetAttributeById();
                if (id == null || item.HasElements)
                {
                    yield return item;
                    continue;
                }
                yield return scope.DescendantsAndSelf()
                                  .FirstOrDefault(element => element.HasElements && ReadId(element) == id)
                             ?? item;
            }
        }

        /// <summary>Id of the entity this element holds or refers to.</summary>
        public static Guid GetEntityId(this XElement entity) =>
            ReadId(entity) ?? throw new InvalidOperationException($"Element '{entity.Name}' has no {IdAttribute} attribute.");

        /// <summary>The "eid" of an element that only refers to an entity (it has no child elements), else null.</summary>
        public static Guid? GetAttributeById(this XElement element) => element.HasElements ? null : ReadId(element);

        private static Guid? ReadId(XElement element)
        {
            var attribute = element.Attribute(IdAttribute);
            return attribute != null && Guid.TryParse(attribute.Value, out var id) ? id : null;
        }

        /// <summary>The "cls" attribute, or null.</summary>
        public static XAttribute TryGetClassNameAttribute(this XElement element) => element.Attribute(ClassAttribute);

        /// <summary>True when the element's "cls" is <paramref name="className"/>.</summary>
        public static bool IsClass(this XElement element, string className) =>
            element.TryGetClassNameAttribute()?.Value == className;

        /// <summary>True when the attribute exists and its value is one of <paramref name="values"/>.</summary>
        public static bool IsOneOf(this XAttribute attribute, IEnumerable<string> values) =>
            attribute != null && values.Contains(attribute.Value);

        /// <summary>Renames the child <paramref name="oldName"/>, if there is one.</summary>
        public static void RenameElement(this XElement xml, string oldName, string newName)
        {
            var element = xml.Element(oldName);
            if (element != null)
                element.Name = newName;
        }

        /// <summary>
        /// Elements below this one that match, in document order. With
        /// <paramref name="searchInMatches"/> false the elements inside a match are not searched.
        /// </summary>
        public static IEnumerable<XElement> FindAllElements(this XElement xml, Func<XElement, bool> predicate, bool searchInMatches = true)
        {
            foreach (var child in xml.Elements().ToList())
            {
                var isMatch = predicate(child);
                if (isMatch)
                    yield return child;
                if (isMatch && !searchInMatches)
                    continue;
                foreach (var element in child.FindAllElements(predicate, searchInMatches))
                    yield return element;
            }
        }
    }
}
