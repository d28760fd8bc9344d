using System;
using System.Reflection;
using System.Security.Cryptography;
using ZALRELIN.Common;
namespace ZALRELIN.Device.Quavilor
{
    public enum ZipType
    {
        non = 0,
        zip = 1,
        gzip = 2
    }

    /// <summary>
    /// Property names must stay as written because they are matched by name.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renameProperties")]
    public class HeaderData
    {
        public HeaderData()
        {
        }

        public HeaderData(string ver, string pass)
            : this()
        {
            this.version = ver;
            this.password = pass;
            this.superKey = null;
            this.guiTemplete = null;
        }

        public HeaderData(string ver, string pass, string skey, string gui)
            : this()
        {
            this.version = ver;
            this.password = pass;
            this.superKey = skey;
            this.guiTemplete = gui;
        }

        /// <summary>
        /// The ziptype argument is stored by name in zipType.
        /// </summary>
        public HeaderData(string ver, string pass, string skey, string gui, ZipType ziptype)
            : this()
        {
            this.version = ver;
            this.password = pass;
            this.superKey = skey;
            this.guiTemplete = gui;
            this.zipType = ziptype.ToString();
        }

        public String version { get; set; }

        public String password { get; set; }

        public String superKey { get; set; }

        public String guiTemplete { get; set; }

        /// <summary>
        /// Kept as text and parsed into ZipType by name when read.
        /// </summary>
        public string zipType { get; set; }
    }
}
