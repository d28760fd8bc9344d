/*
 * Binds a COM component that writes still images from a video into a folder. IRemoteVideoToImages
 * is an IUnknown-based interface, and its CoClass attribute lets code write new
 * IRemoteVideoToImages() to create the RemoteVideoToImages class by its GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace VideoToImages
{
    [ComImport, Guid("6BF44B18-FFE8-4E79-9E90-D032A88C2A95"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), CoClass(typeof(RemoteVideoToImages))]
    public interface IRemoteVideoToImages
    {
        /// <summary>
        /// Strings go over as BSTRs and the rest by value; nothing is returned, so a failing call
        /// surfaces as a COM exception.
        /// </summary>
        void VideoToImages([MarshalAs(UnmanagedType.BStr)] string fileName, [MarshalAs(UnmanagedType.BStr)] string outDir, int width, int height, Syromex.Multimedia.DEC_MODEL decModel, double startTime, double endTime);
    }

    [ClassInterface(ClassInterfaceType.None), ComImport, ProgId("Syromex.RemoteVideoToImages"), Guid("BB0D5432-D0CC-4BC8-BD85-B5D3D27B3385")]
    public class RemoteVideoToImages
    {
        /// <summary>
        /// Repeats the class GUID as a string constant.
        /// </summary>
        public const string CLSID_RemoteVideoToImages = "BB0D5432-D0CC-4BC8-BD85-B5D3D27B3385";
    }
}
