using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.PrintTemplates.Cheques.Razor
{
    /// <summary>
    /// Writes a cheque model as XML (the cheque preview data): each public property of the model's
    /// public interfaces is an element; lists are items; an object already written is not repeated.
    /// </summary>
    public static class ChequeSerializer
    {
        public static string Serialize(ITemplateRootModel model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            return Write(model.GetType().Name, model, new HashSet<object>()).ToString();
        }

        private static XElement Write(string name, object value, HashSet<object> written)
        {
            var element = new XElement(name);
            if (value == null)
                return element;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal || value is DateTime || value is TimeSpan || value is Guid)
            {
                element.Value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                return element;
            }
            if (!written.Add(value))
                return element;
            if (value is IEnumerable items)
            {
                foreach (var item in items)
                    element.Add(Write("Item", item, written));
                return element;
            }
            var properties = type.GetInterfaces().Where(i => i.IsPublic).SelectMany(i => i.GetProperties())
                .Where(p => p.GetIndexParameters().Length == 0).GroupBy(p => p.Name).Select(g => g.First());
            foreach (var property in properties)
                element.Add(Write(property.Name, property.GetValue(value), written));
            return element;
        }
    }
}
