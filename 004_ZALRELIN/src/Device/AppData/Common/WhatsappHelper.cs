using System.Runtime.InteropServices;


namespace ZALRELIN.Device.AppData.Common
{
    public class WhatsappHelper
    {
        /// <summary>
        /// Each export takes BSTR strings, so the marshaller allocates a BSTR per argument for the
        /// call. The int result is passed back unchanged.
        /// </summary>
        [DllImport("WhatsappSearchDiff", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int SetLogPath([MarshalAs(UnmanagedType.BStr)] string logPath);

        /// <summary>
        /// Compares the new database with the old one and writes the differences to output_db,
        /// which InsertIntoMsgstore can then read as its diff argument.
        /// </summary>
        [DllImport("WhatsappSearchDiff", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int GetDiff([MarshalAs(UnmanagedType.BStr)] string new_db, [MarshalAs(UnmanagedType.BStr)] string old_db, [MarshalAs(UnmanagedType.BStr)] string output_db);

        [DllImport("WhatsappSearchDiff", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int InsertIntoMsgstore([MarshalAs(UnmanagedType.BStr)] string diff, [MarshalAs(UnmanagedType.BStr)] string msgstore);


        /// <summary>
        /// The two decrypt entry points differ only by export name and share one signature, so
        /// passing the wrong decrypt call gives no compile error.
        /// </summary>
        [DllImport("wadecrypt12", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int iDecryptwc([MarshalAs(UnmanagedType.BStr)] string inFile, [MarshalAs(UnmanagedType.BStr)] string decryptoutfile, [MarshalAs(UnmanagedType.BStr)] string keyfile);
        [DllImport("wadecrypt12", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int iDecrypt14wc([MarshalAs(UnmanagedType.BStr)] string inFile, [MarshalAs(UnmanagedType.BStr)] string decryptoutfile, [MarshalAs(UnmanagedType.BStr)] string keyfile);
    }
}
