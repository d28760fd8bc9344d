/*
 * Declares a callback signature taking a SharpZipLib tar archive, one of its entries, and a text
 * message.
 */
using ICSharpCode.SharpZipLib.Tar;

namespace DORLAVIO.Tar
{
    public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
