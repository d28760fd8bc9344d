using System;
using System.Collections.Generic;
using System.Collections;
using ZALRELIN.Device.AppData;



namespace ZALRELIN.Device.SocialApp
{
    #region 账户信息
    public interface ISocialAppWeChatAccount
    {
        string HeadImage { get; set; }
        string Id { get; set; }
        string Name { get; set; }
        string PhoneNumber { get; set; }
    }

    #endregion

    #region 联系人
    public enum SocialAppWechatContactType
    {
        Genreal,
        Public,
        Room
    }

    public interface ISocialAppWeChatContactItemProperty
    {
        /// <summary>
        /// The DBContact* properties hold raw byte blobs, passed in separately through the list's
        /// Add.
        /// </summary>
        string[] RoomWeChatIds { get; }
        byte[] DBContactBrand { get; set; }

        byte[] DBContactChatRoom { get; set; }

        byte[] DBContactHeadImage { get; set; }

        byte[] DBContactLocal { get; set; }

        byte[] DBContactOther { get; set; }

        byte[] DBContactProfile { get; set; }

        byte[] DBContactRemark { get; set; }

        byte[] DBContactSocial { get; set; }
    }

    public interface ISocialAppWeChatContactItem : ISocialAppWeChatContactItemProperty
    {
        string Alias { get; }

        int CertificationFlag { get; set; }

        string[] ContactHeadImage { get; }

        string Description { get; }

        string EncodeUserName { get; set; }

        bool IsDeleted { get; }

        /// <summary>
        /// There are two members that differ only in case: "type" is the enum form and "Type" is
        /// the raw int. Both are legal in C#, but languages that ignore case cannot tell them
        /// apart.
        /// </summary>
        SocialAppWechatContactType type { get; }

        int Type { get; set; }

        string UserName { get; set; }

        string WeChatAccount { get; }

        string WeChatId { get; set; }        
    }

    public interface ISocialAppWeChatContactItemList : System.Collections.ICollection, System.Collections.IEnumerable, IMobileListSync, IMobileSync, IMobileReadSync, IMobileWriteSync, IDataItemList, System.Collections.Generic.IEnumerable<ISocialAppWeChatContactItem>
    {
        ISocialAppWeChatContactItem this[int index] { get; }

        /// <summary>
        /// The byte-array order in this signature differs from the property order in
        /// ISocialAppWeChatContactItemProperty, so argument positions must be matched by name.
        /// </summary>
        ISocialAppWeChatContactItem Add(string wechatid, string userName, int type, int flag, string encodename
            , byte[] contactlocal, byte[] contactother, byte[] contactremark
            , byte[] headimage, byte[] profile, byte[] social, byte[] chatroom
            , byte[] brand);
        void Clear();
        /// <summary>
        /// The lookup is by userName, not by WeChatId.
        /// </summary>
        ISocialAppWeChatContactItem Find(string userName);
        bool Remove(ISocialAppWeChatContactItem value);
        void RemoveAt(int index);
    }

    #endregion

    #region 附件
    public interface ISocialAppWeChatAttachment : IFileMedia, IBaseMedia, IRenamableTitledObject, ITitledObject, ITimeObject, IDataItem, IRecoveryDataItem, IMobileItemSync, IThumbnailMedia, IObjectIdKeyDataItem
    {
        bool IsDeleted { get; }

        string Thumbpath { get; set; }
    }

    public interface ISocialAppWeChatAttachmentList : System.Collections.ICollection, System.Collections.IEnumerable, IDataItemList, System.Collections.Generic.IEnumerable<ISocialAppWeChatAttachment>
    {
        ISocialAppWeChatAttachment this[int index] { get; }

        ISocialAppWeChatAttachment Add(string filePath, string thumbpath,SocialAppWeChatAttachmentType msgType);
        void Clear();
        /// <summary>
        /// The key is typed as object and named thumbname, so the lookup is not by file path.
        /// </summary>
        ISocialAppWeChatAttachment Find(object thumbname);
        bool Remove(ISocialAppWeChatAttachment value);
        void RemoveAt(int index);
    }

    #endregion

    #region 聊天线程

    public enum SocialAppWeChatThreadType
    {
        Normal,
        Singal = Normal,
        Room,
        News,
        Subscription
    }

    public interface ISocialAppWeChatThread
    {
        byte[] ByteRes { get; set; }

        string ChatId { get; set; }

        string[] ChatImage { get; }

        string ChatName { get; }

        DateTime ChatTime { get; set; }

        bool IsDeleted { get; }

        string StrRes { get; set; }

         SocialAppWeChatThreadType ThreadType { get; }

        ISocialAppWeChatMsgItemList WeChatMsgItems { get; }
    }

    /// <summary>
    /// Public interface for the list of managed WeChat threads
    /// </summary>
    public interface ISocialAppWeChatThreadList : System.Collections.ICollection, System.Collections.IEnumerable, IMobileListSync, IMobileSync, IMobileReadSync, IMobileWriteSync, IDataItemList, System.Collections.Generic.IEnumerable<ISocialAppWeChatThread>
    {
        ISocialAppWeChatThread this[int index] { get;}

        /// <summary>
        /// A thread carries both a string and a byte payload, exposed as StrRes and ByteRes.
        /// </summary>
        ISocialAppWeChatThread Add(string chatid, DateTime modifytime, string strres, byte[] byres);

        void Clear();

        /// <summary>
        /// The lookup key is chatid, so it matches the chatid passed to Add.
        /// </summary>
        ISocialAppWeChatThread Find(string chatid);

        bool Remove(ISocialAppWeChatThread value);

        void RemoveAt(int index);
    }

    #endregion

    #region 消息
    /// <summary>
    /// Unknown is 0, so a default or uninitialised value reads as Unknown.
    /// </summary>
    public enum SocialAppWeChatAttachmentType
    {
        Unknown,//未知
        Normal,//普通消息
        Image,//图片
        Audio,
        Video,
        Gif,//动画
        ContactCard,//联系人名片
        Location,//位置
        RealtimeLocation,//实时位置
        File,//文件
        RedPack,//红包
        PublicNews,//公共消息
        Notice,//提示消息
        UserNotice,//用户消息
        Announcement,//《XXX》创建了该群
        VideoMsg,//视频聊天
        AudioMsg,//音频聊天
        ForwardVideo,//转发聊天记录中的视频
        ForwardPublicNews,//转发聊天记录中的公众号文章
        TransferMoney,

    }

    public interface ISocialAppWeChatMsgItem
    {
        SocialAppWeChatAttachmentType AttachmentType { get; }

        string ChatId { get; set; }

        int Des { get; set; }

        int Type { get; set; }

        bool IsDeleted { get; }

        int LocalId { get; set; }

        string Msg { get; set; }

        DateTime MsgTime { get; set; }

        string Sender { get; set; }

        string[] SenderHeadImage { get; }

        string SenderName { get; }

        long ServerId { get; set; }

        int Status { get; set; }

        int TableId { get; set; }

        ISocialAppWeChatAttachmentList WeChatAttachments { get; }
    }


    /// <summary>
    /// Public interface for the list of Managed WeChat Message Item
    /// </summary>
    public interface ISocialAppWeChatMsgItemList : System.Collections.ICollection, System.Collections.IEnumerable, IDataItemList, System.Collections.Generic.IEnumerable<ISocialAppWeChatMsgItem>
    {
        ISocialAppWeChatMsgItem this[int index] { get;}

        /// <summary>
        /// The ten positional arguments include several ints (tableid, localid, status, type, des),
        /// so swapping two of them still compiles.
        /// </summary>
        ISocialAppWeChatMsgItem Add(string chatid, int tableid, int localid, long servierid, DateTime modifytime,
            string msg, int status, int type, int des, string sender);

        void Clear();

        /// <summary>
        /// The lookup is by the server id only, not by chat id.
        /// </summary>
        ISocialAppWeChatMsgItem Find(long servierid);

        bool Remove(ISocialAppWeChatMsgItem value);

        void RemoveAt(int index);
    }
    #endregion

    /// <summary>
    /// All is 0 and acts as the default value.
    /// </summary>
    public enum AttachmentKind
    {
        /// <summary>
        /// 所有
        /// </summary>
        All,
        /// <summary>
        /// 图片
        /// </summary>
        Photo,
        /// <summary>
        /// 音频
        /// </summary>
        Audio,
        /// <summary>
        /// 视频
        /// </summary>
        Video,
        /// <summary>
        /// 其他
        /// </summary>
        Others
    }
    
}
