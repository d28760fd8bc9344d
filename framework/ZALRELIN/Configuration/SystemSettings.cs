namespace ZALRELIN.Configuration
{
    public class SystemSettings
    {
        /// <summary>The running module's name, e.g. "Recover"; empty for the main program.</summary>
        public string Module { get; set; }
    }
}
