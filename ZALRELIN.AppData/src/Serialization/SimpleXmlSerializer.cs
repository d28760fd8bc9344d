using System;
using System.Collections;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace ZALRELIN.Serialization
{
    /// <summary>
    /// Reads an XML element into a new object of a type whose fields carry XmlAttribute,
    /// XmlElement or XmlArray/XmlArrayItem, also for types that are not public (which
    /// XmlSerializer refuses). Fields are strings, such types again, or lists of them.
    /// </summary>
    public class SimpleXmlSerializer
    {
        public object Deserialize(XmlElement element, Type type)
        {
            object result = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                XmlAttributeAttribute attribute = (XmlAttributeAttribute)Attribute.GetCustomAttribute(field, typeof(XmlAttributeAttribute));
                XmlElementAttribute child = (XmlElementAttribute)Attribute.GetCustomAttribute(field, typeof(XmlElementAttribute));
                XmlArrayAttribute array = (XmlArrayAttribute)Attribute.GetCustomAttribute(field, typeof(XmlArrayAttribute));
                if (attribute != null)
                {
                    XmlAttribute node = element.Attributes[string.IsNullOrEmpty(attribute.AttributeName) ? field.Name : attribute.AttributeName];
                    if (node != null)
                    {
                        field.SetValue(result, node.Value);
                    }
                }
                else if (child != null)
                {
                    XmlElement node = element[string.IsNullOrEmpty(child.ElementName) ? field.Name : child.ElementName];
                    if (node != null)
                    {
                        field.SetValue(result, this.ReadValue(node, field.FieldType));
                    }
                }
                else if (array != null)
                {
                    XmlElement node = element[string.IsNullOrEmpty(array.ElementName) ? field.Name : array.ElementName];
                    if (node != null)
                    {
                        XmlArrayItemAttribute item = (XmlArrayItemAttribute)Attribute.GetCustomAttribute(field, typeof(XmlArrayItemAttribute));
                        Type itemType = field.FieldType.GetGenericArguments()[0];
                        IList list = (IList)Activator.CreateInstance(field.FieldType);
                        foreach (XmlElement itemNode in node.GetElementsByTagName(item != null ? item.ElementName : itemType.Name))
                        {
                            list.Add(this.ReadValue(itemNode, itemType));
                        }
                        field.SetValue(result, list);
                    }
                }
            }
            return result;
        }

        private object ReadValue(XmlElement node, Type type)
        {
            return type == typeof(string) ? node.InnerText : this.Deserialize(node, type);
        }
    }
}
