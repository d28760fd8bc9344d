/*
 * Declares the shared data shapes for BlackBerry media and backups: album and photo records,
 * backup-file details that extend the general backup-file contract, and numeric decrypt error
 * codes.
 */
using System;
using System.Drawing;

namespace ZALRELIN.Device.BlackBerry
{
    [System.Reflection.Obfuscation]
    public enum AlbumKind
    {
        Real,
        Virtual,
    }

    public interface IAlbumInfo
    {
        int Id { get; }
        /// <summary>
        /// Title is the only writable member on these records, so an album can be renamed through
        /// the interface.
        /// </summary>
        string Title { get; set; }
        int PhotoCount { get; }
        AlbumKind Kind { get; }
    }

    public interface IBBBackupFileInfo : IBackupFileInfo
    {
        bool IsBB10Packet { get; }
        string BlackBerryId { get; }
        string DevicePin { get; }
        bool Decompressed { get; }
        long PackageSize { get; }
    }

    [System.Reflection.Obfuscation]
    public enum PhotoType
    {
        Photo,
        /// <summary>
        /// Picture is an alias sharing Photo's value 0, so both compare equal and Video stays 1.
        /// </summary>
        Picture = Photo,
        Video,
    }

    public interface IPhotoInfo
    {
        int Id { get; }
        string Title { get; }
        string Path { get; }
        long Size { get; }
        DateTime CreateTime { get; }
        PhotoType Type { get; }
    }

    /// <summary>
    /// Values are fixed numeric codes, so they must not be renumbered.
    /// </summary>
    public enum BBDecryptErrorCode
    {
        /// <summary>
        /// Unknown uses -1, which stays distinct from every fixed positive code below.
        /// </summary>
        Unknown = -1,
        SecretKeyError = 333,
        UserNameOrPswError = 3,
        NetWorkError = 1,
        NoEnoughSpace = 35
    }
}
