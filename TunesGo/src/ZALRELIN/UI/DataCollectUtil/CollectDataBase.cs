/*
 * Turns the public properties of a collection object into name/value entries for an external data
 * container. Assigning DataObject or RootUnit stores the target and immediately walks the object's
 * own public properties by reflection, appending one entry per non-null scalar value. Only
 * RootUnit also turns array properties into child objects. Subclasses such as PCInfo just expose
 * read-only properties, and those values are what gets written, so the target must be assigned
 * after the values are ready. LoadData is the overridable collection step and returns false in the
 * base class.
 */
using System;
using System.Windows.Forms;
using ZALRELIN.Common;
using System.Reflection;
using System.Web;

namespace ZALRELIN.UI.DataCollectUtil
{
    /// <summary>
    /// 数据采集项基类
    /// </summary>
    [System.Reflection.Obfuscation]
    public class CollectDataBase : ICollectData
    {
        /// <summary>
        /// A fixed en-US culture for number formatting, so a double 1.5 is written as 1.5 whatever
        /// the machine's culture. DateTime values do not use it and follow the current culture.
        /// </summary>
        static System.Globalization.CultureInfo eucuture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

        private string nodeName;
        /// <summary>
        /// 数据节点
        /// </summary>
        protected Syromex.AppFramework.Collect.WSDataUnit rootUnit;
        private Syromex.AppFramework.Collect.WSDataObject dataObject;
        private const string general = "G";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="nodeName">节点名</param>
        public CollectDataBase(string nodeName)
        {
            
            this.nodeName = nodeName;
        }

        /// <summary>
        /// 数据对象(易用)
        /// </summary>
        public Syromex.AppFramework.Collect.WSDataObject DataObject
        {
            get { return dataObject; }
            set
            {
                dataObject = value;

                Type type = GetType();
                PropertyInfo[] pro = type.GetProperties();
                foreach (PropertyInfo item in pro)
                {
                    // Arrays and null values are skipped here. Properties of other reference
                    // types, including DataObject and RootUnit themselves, fail the scalar test
                    // below and are skipped too.
                    if (item.PropertyType.IsArray == false && item.GetValue(this, null) != null)
                    {
                        if (item.PropertyType.IsPrimitive || item.PropertyType.IsValueType || item.PropertyType == typeof(string))
                        {
                            if (item.PropertyType.Name.ToLower() == "datetime")
                            {
                                dataObject.Append(item.Name, item.GetValue(this, null).ToString());
                            }
                            else if (item.PropertyType.Name.ToLower() == "boolean")
                            {
                                // Booleans become 1 or 0 by comparing their lower-cased text with
                                // true.
                                dataObject.Append(item.Name, (item.GetValue(this, null).ToString().ToLower() == "true" ? "1" : "0"));
                            }
                            else
                            {
                                object obj = item.GetValue(this, null);
                                IFormattable ifo = obj as IFormattable;
                                if (ifo != null)
                                {
                                    // Other formattable values use the general format in en-US, so
                                    // an int 1234 becomes 1234 with no group separator and a
                                    // double 0.25 becomes 0.25.
                                    dataObject.Append(item.Name, ifo.ToString("G", eucuture));
                                }
                                else
                                {
                                    dataObject.Append(item.Name, obj.ToString());
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 数据节点
        /// </summary>
        public Syromex.AppFramework.Collect.WSDataUnit RootUnit
        {
            get { return rootUnit; }
            set
            {
                rootUnit = value;

                #region 通过反射添加项目

                Type type = GetType();
                PropertyInfo[] pro = type.GetProperties();
                foreach (PropertyInfo item in pro)
                {
                    // Each array property becomes its own child object created by the unit,
                    // holding one entry per non-null element under the property's name. The child
                    // is appended even when the array is null or empty.
                    if (item.PropertyType.IsArray)
                    {
                        Syromex.AppFramework.Collect.WSDataObject tmpObject = (Syromex.AppFramework.Collect.WSDataObject)rootUnit.CreateObject();

                        Array varray = (Array)item.GetValue(this, null);
                        if (varray != null)
                        {
                            foreach (object eachItem in varray)
                            {
                                if (eachItem != null)
                                {
                                    if (eachItem.GetType() == typeof(bool))
                                    {
                                        object boolData = eachItem;
                                        if (boolData != null)
                                        {
                                            // Boolean elements become 1 or 0. Other elements use
                                            // plain ToString, without the en-US culture.
                                            tmpObject.Append(item.Name, boolData.ToString().ToLower() == "true" ? "1" : "0");
                                        }
                                    }
                                    else
                                    {
                                        tmpObject.Append(item.Name, eachItem.ToString());
                                    }
                                }
                            }
                        }

                        rootUnit.Append(tmpObject);
                    }
                    else if (item.GetValue(this, null) != null)
                    {
                        if (item.PropertyType.IsPrimitive || item.PropertyType.IsValueType || item.PropertyType == typeof(string))
                        {
                            if (item.PropertyType.Name.ToLower() == "datetime")
                            {
                                rootUnit.Append(item.Name, item.GetValue(this, null).ToString());
                            }
                            else if (item.PropertyType.Name.ToLower() == "boolean")
                            {
                                rootUnit.Append(item.Name, item.GetValue(this, null).ToString().ToLower() == "true" ? "1" : "0");
                            }
                            else
                            {
                                IFormattable ifo = item.GetValue(this, null) as IFormattable;
                                if (ifo != null)
                                {
                                    rootUnit.Append(item.Name, ifo.ToString("G", eucuture));
                                }
                                else
                                {
                                    rootUnit.Append(item.Name, item.GetValue(this, null).ToString());
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 采集数据
        /// </summary>
        /// <returns>是否采集成功</returns>
        public virtual bool LoadData()
        {
            // The base step collects nothing and reports failure; subclasses can override it.
            return false;
        }
    }

    /// <summary>
    /// PC信息
    /// </summary>
    [System.Reflection.Obfuscation]
    public class PCInfo : CollectDataBase
    {
        string nodeName;
        string sysCountry = string.Empty;
        string sysLanguage = string.Empty;

        /// <summary>
        /// Its public string properties SysScreenSize, SysCountry, SysOS and SysLanguage are the
        /// values the base-class setters export.
        /// </summary>
        public PCInfo(string nodeName)
            : base(nodeName)
        {
            this.nodeName = nodeName;

            // For English (United States), the split on ( gives "English " (with its trailing
            // space) as the language and "United States" (closing parenthesis trimmed) as the
            // country. A name without a parenthesis, or with more than one, falls back to the
            // whole name and the current region's English name.
            string[] langs = System.Globalization.CultureInfo.CurrentCulture.EnglishName.Split('(');
            if (langs.Length == 2)
            {
                sysLanguage = langs[0];
                sysCountry = langs[1].Trim(')');
            }
            else
            {
                sysLanguage = System.Globalization.CultureInfo.CurrentCulture.EnglishName;
                sysCountry = System.Globalization.RegionInfo.CurrentRegion.EnglishName;
            }
        }

        /// <summary>
        /// 桌面大小
        /// </summary>
        public string SysScreenSize
        {
            // Primary screen size written as width*height, for example 1920*1080.
            get
            {
                return string.Format("{0}*{1}",
                    Screen.PrimaryScreen.Bounds.Width.ToString(),
                    Screen.PrimaryScreen.Bounds.Height);
            }
        }

        /// <summary>
        /// 国家
        /// </summary>
        public string SysCountry
        {
            get { return sysCountry; }
        }

        /// <summary>
        /// 操作系统
        /// </summary>
        public string SysOS
        {
            // Joins the version and the bitness reported by OSUtils with an underscore.
            get
            {
                return string.Format("{0}_{1}", OSUtils.OSVersion.ToString(), OSUtils.OSBits.ToString());
            }
        }

        /// <summary>
        /// 语言
        /// </summary>
        public string SysLanguage
        {
            get
            {
                return sysLanguage;
            }
        }
    }
}
