/*
 * Builds typed objects from XML by reflection. For each node whose name equals T's type name, it
 * creates T in one of two ways. If T derives from a ParseBase type, the node's children go to T's
 * constructor. Otherwise T is made with its parameterless constructor, and each public property is
 * filled from the child element of the same name. Nested object properties are built through a
 * constructor that takes an XmlNodeList, which is how list classes chain down the tree. Byte-array
 * properties are decoded from base64 text.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml;

    [global::System.Reflection.Obfuscation]
    public class ParseBase<T>
    {
        private List<T> datas;
        public ParseBase(XmlNodeList nodes)
        {
            datas = new List<T>();
            var entryType = typeof(T);
            PropertyInfo[] propertyInfos = entryType.GetProperties();
            T tempValue = default(T);
            // Each node in the list is cast to XmlElement, so the list is expected to hold
            // elements only. Nodes with other names are skipped.
            foreach (XmlElement node in nodes)
            {
                if (string.Equals(node.Name, entryType.Name))
                {
                    // Only type names are compared. typeof(ParseBase<T>).Name is "ParseBase`1", so
                    // any generic ParseBase base class matches, whatever its type argument.
                    if (entryType.BaseType.Name == typeof(ParseBase<T>).Name)
                    {
                        tempValue = (T)Activator.CreateInstance(entryType, new object[] { node.ChildNodes });
                    }
                    else
                    {
                        tempValue = Activator.CreateInstance<T>();
                        foreach (var p in propertyInfos)
                        {
                            XmlElement xmlElement = this.GetElementByName(node, p.Name);
                            if (xmlElement != null)
                            {
                                object value = null;
                                // Generic property types leave value null, and null is then
                                // assigned to them.
                                if (!p.PropertyType.IsArray)
                                {
                                    if (!p.PropertyType.IsGenericType)
                                    {
                                        if (!p.PropertyType.IsPrimitive && p.PropertyType != typeof(string))//如果不是基本类型，就是组合类型
                                        {
                                            // The type must have a constructor that takes an
                                            // XmlNodeList. The created object already has the
                                            // property's type, so ChangeType hands it back as is.
                                            value = Convert.ChangeType(Activator.CreateInstance(p.PropertyType, new object[] { xmlElement.ChildNodes }), p.PropertyType);
                                        }
                                        else
                                        {
                                            // The text is converted with the current culture. Text
                                            // that cannot be converted throws here and ends the
                                            // whole parse.
                                            value = Convert.ChangeType(xmlElement.InnerText, p.PropertyType);
                                        }
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(xmlElement.InnerText))
                                    {
                                        try
                                        {
                                            string v = xmlElement.InnerText;
                                            // Pads with "=" to a multiple of four characters, e.g.
                                            // a 6-character value gets "==" and becomes 8.
                                            while (v.Length % 4 != 0)
                                                v += "=";
                                            // Text that still does not decode leaves value null,
                                            // and that null is assigned below.
                                            value = System.Convert.FromBase64String(v);
                                        }
                                        catch (Exception)
                                        {

                                        }
                                    }
                                }
                                // Properties with no matching child element keep their default
                                // values.
                                p.SetValue(tempValue, value, null);
                            }
                        }
                    }
                    datas.Add(tempValue);
                }
            }
        }

        /// <summary>
        /// Only direct children are searched, the name match is case-sensitive, and the first match
        /// wins.
        /// </summary>
        private XmlElement GetElementByName(XmlElement element, string name)
        {
            if (element.HasChildNodes)
            {
                foreach (XmlElement xmle in element.ChildNodes)
                {
                    if (xmle.Name == name)
                    {
                        return xmle;
                    }
                }
            }
            return null;
        }
        public T[] Datas
        {
            // Each read returns a new array copy of the parsed items.
            get { return datas.ToArray(); }
        }
    }
}
