using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZALRELIN.Device.DataEraser.PrivateData.Safari
{
    /// <summary>
    /// Reads and writes Safari's Cookies.binarycookies: "cook", the page count and each page's size (big
    /// endian), the pages, a checksum of each page and a trailer. A page holds its cookie count, their
    /// offsets (little endian) and the cookies; a cookie's domain is a string at an offset it gives.
    /// </summary>
    internal class CookiesParse
    {
        private const int PageHeader = 0x00000100;
        private static readonly byte[] Footer = { 0x07, 0x17, 0x20, 0x05, 0x00, 0x00, 0x00, 0x4B };
        private readonly string path;

        public CookiesParse(string path)
        {
            this.path = path;
            this.CookieItem = new CookieFileModel();
        }

        public CookieFileModel CookieItem { get; private set; }

        public void ReadBinaryCookieFile()
        {
            byte[] data = File.ReadAllBytes(this.path);
            if (data.Length < 8 || Encoding.ASCII.GetString(data, 0, 4) != "cook")
            {
                throw new InvalidDataException("Not a binary cookie file: " + this.path);
            }
            int pageCount = BigEndian(data, 4);
            int[] sizes = new int[pageCount];
            int offset = 8;
            for (int i = 0; i < pageCount; i++, offset += 4)
            {
                sizes[i] = BigEndian(data, offset);
            }
            Dictionary<string, CookiePageModel> sites = new Dictionary<string, CookiePageModel>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < pageCount; offset += sizes[i], i++)
            {
                int count = BitConverter.ToInt32(data, offset + 4);
                for (int c = 0; c < count; c++)
                {
                    int start = offset + BitConverter.ToInt32(data, offset + 8 + 4 * c);
                    int size = BitConverter.ToInt32(data, start);
                    byte[] cookie = new byte[size];
                    Array.Copy(data, start, cookie, 0, size);
                    string domain = CString(cookie, BitConverter.ToInt32(cookie, 16));
                    CookiePageModel site;
                    if (!sites.TryGetValue(domain, out site))
                    {
                        sites[domain] = site = new CookiePageModel(domain);
                        this.CookieItem.CookiePageList.Add(site);
                    }
                    site.Cookies.Add(cookie);
                }
            }
            // The checksums (4 bytes a page) and the footer come before the trailer.
            int trailer = Math.Min(data.Length, offset + 4 * pageCount + Footer.Length);
            this.CookieItem.Trailer = new byte[data.Length - trailer];
            Array.Copy(data, trailer, this.CookieItem.Trailer, 0, this.CookieItem.Trailer.Length);
        }

        /// <summary>Writes the file again without the cookies of the checked sites, all in one page.</summary>
        public void DeletePageCookie(CookieFileModel cookies)
        {
            List<byte[]> kept = new List<byte[]>();
            foreach (CookiePageModel site in cookies.CookiePageList)
            {
                if (!site.IsChecked)
                {
                    kept.AddRange(site.Cookies);
                }
            }
            cookies.CookiePageList.RemoveAll(site => site.IsChecked);
            using (MemoryStream page = new MemoryStream())
            {
                WriteLittle(page, PageHeader, true);
                WriteLittle(page, kept.Count, false);
                int cookieOffset = 8 + 4 * kept.Count + 4;
                foreach (byte[] cookie in kept)
                {
                    WriteLittle(page, cookieOffset, false);
                    cookieOffset += cookie.Length;
                }
                WriteLittle(page, 0, false);
                foreach (byte[] cookie in kept)
                {
                    page.Write(cookie, 0, cookie.Length);
                }
                byte[] pageData = page.ToArray();
                int checksum = 0;
                for (int i = 0; i < pageData.Length; i += 4)
                {
                    checksum += pageData[i];
                }
                using (FileStream file = File.Create(this.path))
                {
                    file.Write(Encoding.ASCII.GetBytes("cook"), 0, 4);
                    WriteBig(file, 1);
                    WriteBig(file, pageData.Length);
                    file.Write(pageData, 0, pageData.Length);
                    WriteBig(file, checksum);
                    file.Write(Footer, 0, Footer.Length);
                    byte[] trailer = cookies.Trailer ?? new byte[0];
                    file.Write(trailer, 0, trailer.Length);
                }
            }
        }

        private static int BigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }

        private static string CString(byte[] data, int offset)
        {
            int end = offset;
            while (end < data.Length && data[end] != 0)
            {
                end++;
            }
            return Encoding.UTF8.GetString(data, offset, end - offset);
        }

        private static void WriteBig(Stream stream, int value)
        {
            stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        private static void WriteLittle(Stream stream, int value, bool bigEndianHeader)
        {
            if (bigEndianHeader)
            {
                WriteBig(stream, value);
                return;
            }
            stream.Write(BitConverter.GetBytes(value), 0, 4);
        }
    }
}
