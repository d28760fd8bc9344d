using System.IO;

namespace TGConfig
{
    /// <summary>Where converted media are written before they go to the phone.</summary>
    public class ConverterConfig
    {
        public string OutputDir
        {
            get { return Directory.CreateDirectory(Path.Combine(TunesGo.TGConfig.MyAppDataPath, "Converted")).FullName; }
        }
    }
}
