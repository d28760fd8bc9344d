using System;
namespace ZALRELIN.Device.Quavilor
{
    [global::System.Reflection.Obfuscation]
    public enum PhotoType
    {
        Photo,
        Video    
    }

    /// <summary>
    /// 相簿的类型
    /// </summary>
    [global::System.Reflection.Obfuscation]
    public enum AlbumKind
    {
        Real,
        Virtual,
    }

    /// <summary>
    /// 相册的信息
    /// </summary>
    public interface IAlbumInfo
    {
        /// <summary>
        /// 获取相簿的ID
        /// </summary>
        int Id { get;}
        /// <summary>
        /// 获取相簿的名称
        /// </summary>
        string Title { get; set; }
        /// <summary>
        /// 获取相簿中的图片的个数
        /// </summary>
        int PhotoCount { get; }
        /// <summary>
        /// 虚拟相簿和实际相簿
        /// </summary>
        AlbumKind Kind { get; }
    }

    /// <summary>
    /// IPhotoInfo
    /// </summary>
    public interface IPhotoInfo
    {
        /// <summary>
        /// 一个图片标识ID
        /// </summary>
        int Id { get;}
        /// <summary>
        /// 标题
        /// </summary>
        string Title { get;}
        /// <summary>
        /// 文件路径
        /// </summary>
        string Path { get;}
        /// <summary>
        /// 文件大小
        /// </summary>
        long Size { get;}
        /// <summary>
        /// 创建时间
        /// </summary>
        DateTime CreateTime { get;}
        /// <summary>
        /// 缩略图类型
        /// </summary>
        PhotoType Type { get;}
    }

    /// <summary>
    /// 缩略图的缩放方式
    /// </summary>
    [global::System.Reflection.Obfuscation]
    public enum ThumbSizeMode
    {
        /// <summary>
        /// Explicit values; keep them stable if they are stored or passed on.
        /// </summary>
        Zoom = 0,
        Adjust = 1
    }

}
