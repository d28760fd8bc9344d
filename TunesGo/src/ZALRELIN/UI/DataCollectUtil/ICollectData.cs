/*
 * Internal contract for data collection: a read-only data object plus a root unit that callers can
 * read or replace.
 */
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Diagnostics;
using System.Windows;
using Syromex.AppFramework;
using Syromex.AppFramework.Collect;
using ZALRELIN.Device;

namespace ZALRELIN.UI.DataCollectUtil
{
    [Obfuscation]
    internal interface ICollectData
    {
        WSDataObject DataObject { get; }
        WSDataUnit RootUnit { get;set; }
    }
}
