using System.Runtime.InteropServices;


namespace ZALRELIN.Device.AppData.Common
{
    public class WhatsappHelper
    {
        /// <summary>
        /// Each export takes BSTR strings, so the marshaller allocates a BSTR per argument for the
        /// call. The int result is passed back unchanged.
        /// </summary>
        public static int SetLogPath([MarshalAs(UnmanagedType.BStr)] string logPath) => WhatsappSearchDiff.NativeMethods.SetLogPath(logPath);

        /// <summary>
        /// Compares the new database with the old one and writes the differences to output_db,
        /// which InsertIntoMsgstore can then read as its diff argument.
        /// </summary>
        public static int GetDiff([MarshalAs(UnmanagedType.BStr)] string new_db, [MarshalAs(UnmanagedType.BStr)] string old_db, [MarshalAs(UnmanagedType.BStr)] string output_db) => WhatsappSearchDiff.NativeMethods.GetDiff(new_db, old_db, output_db);

        public static int InsertIntoMsgstore([MarshalAs(UnmanagedType.BStr)] string diff, [MarshalAs(UnmanagedType.BStr)] string msgstore) => WhatsappSearchDiff.NativeMethods.InsertIntoMsgstore(diff, msgstore);


        /// <summary>
        /// The two decrypt entry points differ only by export name and share one signature, so
        /// passing the wrong decrypt call gives no compile error.
        /// </summary>
        public static int iDecryptwc([MarshalAs(UnmanagedType.BStr)] string inFile, [MarshalAs(UnmanagedType.BStr)] string decryptoutfile, [MarshalAs(UnmanagedType.BStr)] string keyfile) => wadecrypt12.NativeMethods.iDecryptwc(inFile, decryptoutfile, keyfile);
        public static int iDecrypt14wc([MarshalAs(UnmanagedType.BStr)] string inFile, [MarshalAs(UnmanagedType.BStr)] string decryptoutfile, [MarshalAs(UnmanagedType.BStr)] string keyfile) => wadecrypt12.NativeMethods.iDecrypt14wc(inFile, decryptoutfile, keyfile);
    }
}
