#region Using Directives

using Localization = DORLAVIO.Localization;

#endregion

namespace TunesGo.Util
{
    /// <summary>
    /// 多语言字符
    /// </summary>
    public class MultiLanUtils
    {
        /// <summary>
        /// MultiLanUtils
        /// </summary>
        public MultiLanUtils()
	    {
	    }

        
        /// <summary>
        /// 铃声分类
        /// </summary>
        public static readonly string RingtoneCategory = Localization.ML.GetText("INF_TonesCategory", "Ringtone");

        /// <summary>
        /// 铃声制作试用限制提示
        /// </summary>
        public static readonly string RingtoneMakerTrialStr = Localization.ML.GetText("INF_RingtoneMakerTrial", "You can not save ringtone to PC or your Phone. Buy license to remove the limitations.");

        /// <summary>
        /// 音乐格式不支持提示
        /// </summary>
        public static readonly string UnsupportFormatTip = Localization.ML.GetText("TGS_RT_UnsupportFmtTip", "该音乐格式不支持编辑成铃声");

        /// <summary>
        /// 从设备导出音乐失败
        /// </summary>
        public static readonly string ExportMusicToPCFailed = Localization.ML.GetText("TGS_RT_ExportMusic2PCFialed", "从设备导出音乐失败。");

        /// <summary>
        /// 铃声制作标题
        /// </summary>
        public static readonly string RingtoneMakerTitle = Localization.ML.GetText("TGS_RingtoneMaker", "Ringtone Maker");
        
        /// <summary>
        /// 铃声描述
        /// </summary>
        public static readonly string RingtoneMakerDescription = Localization.ML.GetText("TGS_RingtoneMakerDes", "Make ringtone for device");

        /// <summary>
        /// 请先连接设备提示
        /// </summary>
        public static readonly string ConnectDevFirstTip = Localization.ML.GetText("INF_DeviceNotDetected", "Please connect your device before you open the Ringtone Maker again!");

        /// <summary>
        /// iPod 不支持铃声
        /// </summary>
        public static readonly string iPodUnsupportRingtoneStr = Localization.ML.GetText("TGS_iPodUnsupportRingtone", "Sorry, Ringtone can't be saved to iPod.");


        /// <summary>
        /// 请选择文件
        /// </summary>
        public static readonly string SelectFileStr = Localization.ML.GetText("TGS_RT_SelectFileTip", "Plase select file ...");

        /// <summary>
        /// 加载音乐波形失败
        /// </summary>
        public static readonly string LoadWaveformFailedStr = Localization.ML.GetText("TGS_LoadWaveformFailed", "Load Waveform failed, please select other songs to retry.");

        /// <summary>
        /// 无效的音乐文件
        /// </summary>
        public static readonly string InvalidMusicFileStr = Localization.ML.GetText("TGS_RT_InvalidFile", "Invalid music file, please select other songs to retry.");


        /// <summary>
        /// 播放按钮上的文字
        /// </summary>
        public static readonly string PlayStr = Localization.ML.GetText("TGS_RT_Play", "Play");

        /// <summary>
        /// 暂停按钮上的文字
        /// </summary>
        public static readonly string PauseStr = Localization.ML.GetText("TGS_RT_Pause", "Pause");

        /// <summary>
        /// 正在保存铃声
        /// </summary>
        public static readonly string SavingRingtoneStr = Localization.ML.GetText("TGS_RT_SavingRingtone", "Saving ringtone...");

        /// <summary>
        /// 保存铃声成功
        /// </summary>
        public static readonly string SaveRingtoneSuccesStr = Localization.ML.GetText("TGS_RT_SaveRingtoneSuccess", "Save ringtone successfully!");

        /// <summary>
        /// 保存铃声失败
        /// </summary>
        public static readonly string SaveRingtoneFailedStr = Localization.ML.GetText("TGS_RT_SaveRingtoneFailed", "Sorry, Save ringtone failed!");


        /// <summary>
        /// 选择音乐窗体Title
        /// </summary>
        public static readonly string SelectAudioFormTitle = Localization.ML.GetText("TGS_RT_SelectFormTitle", "{0}'s Music Files");

        /// <summary>
        /// 选择音乐窗体选择按钮
        /// </summary>
        public static readonly string SelectButtonText = Localization.ML.GetText("TGS_RT_SelectButtonText", "Select");

        /// <summary>
        /// 主窗体铃声界面推荐文字
        /// </summary>
        public static readonly string RingtoneTrialDes = Localization.ML.GetText("TGS_RT_RingtoneTrial", "Make ringtone from your music");


        /// <summary>
        /// 剩余空间
        /// </summary>
        public static readonly string FreeText = Localization.ML.GetText("TGS_SpaceFree", "Free");


        /// <summary>
        /// 询问取消删除提示
        /// </summary>
        public static readonly string ConfirmCancelDeleteCameraStr = Localization.ML.GetText("INF_CancelDeletePhoto2Camera", "确认取消删除Camera中的照片？");


        /// <summary>
        /// 询问取消添加提示
        /// </summary>
        public static readonly string ConfirmCancelAddCameraStr = Localization.ML.GetText("INF_CancelAddPhoto2Camera", "确认取消添加图片到Camera？");


        /// <summary>
        /// 照片全部删除失败，尝试利用TunesGo App进行删除
        /// </summary>
        public static readonly string DeleteAllFailedByOldWayStr = Localization.ML.GetText("INF_DeleteAllFailedByOldWay", "图片全部删除失败，尝试利用TunesGo App进行删除！");

        /// <summary>
        /// 照片删除成功2张，失败2张
        /// </summary>
        public static readonly string DeletePartFailedByOldWayStr = Localization.ML.GetText("INF_DeletePartFailedByOldWay", "照片删除成功{0}张，失败{1}张，尝试利用TunesGo App进行删除！");


        /// <summary>
        /// 照片全部删除失败
        /// </summary>
        public static readonly string DeleteAllFailedByOldWayStr1 = Localization.ML.GetText("INF_DeleteAllFailedByOldWay1", "图片全部删除失败！");

        /// <summary>
        /// 照片删除成功2张，失败2张
        /// </summary>
        public static readonly string DeletePartFailedByOldWayStr1 = Localization.ML.GetText("INF_DeletePartFailedByOldWay1", "照片删除成功{0}张，失败{1}张！");
        /// <summary>
        /// 添加到设备
        /// </summary>
        public static readonly string GuideFormAddTitle = Localization.ML.GetText("TGS_GuideFormAddTitle", "Add photo to Camera");

        /// <summary>
        /// 删除图片
        /// </summary>
        public static readonly string GuideFormDeleteTitle = Localization.ML.GetText("TGS_GuideFormDeleteTitle", "Delete Camera Photo");


        /// <summary>
        /// 第一页标题
        /// </summary>
        public static readonly string InstallAppPageAddTitle = Localization.ML.GetText("TGS_InstallAppPage_AddTitle", "If you want to transfer photo to Camera Roll on your phone which allow you to delete those photos directly on iDevice, <font color='#555555'>you should click \"Install\" button below and install TunesGo app on your iDevice.</font>");

        /// <summary>
        /// 第一页介绍
        /// </summary>
        public static readonly string InstallAppPageAddDescrption = Localization.ML.GetText("TGS_InstallAppPage_AddIntroduce", "Or if you only need to import photo to iDevice, you can click <a>Photo library</a>, then add photos. Photos imported this way can't be deleted directly on iDevice due to the limitations from Apple.");

        /// <summary>
        /// 第一页标题
        /// </summary>
        public static readonly string InstallAppPageDeleteTitle = Localization.ML.GetText("TGS_InstallAppPage_DeleteTitle", "Due to limitations from Apple, <font color='#555555'>you should click \"Install\" button and install TunesGo app on your iDevice</font>, then deleted phtotos deleted failed。");

        /// <summary>
        /// 选择提示
        /// </summary>
        public static readonly string ChooseWhichStr = Localization.ML.GetText("INF_TGS_ChooseWhich", "Choose \"{0}\""); 

        /// <summary>
        /// 无效的视频文件
        /// </summary>
        public static readonly string InvalidVideoFileStr = Localization.ML.GetText("TGS_InvalidVideoFile", "Invalid video file, please select other files to retry.");


        /// <summary>
        /// Authorize App页面标题
        /// </summary>
        public static readonly string AuthorizeAppTitle = Localization.ML.GetText("TGS_AuthorizeAppTitle", "Please follow the steps below to authorize TunesGo app.");

        /// <summary>
        /// 添加图片失败
        /// </summary>
        public static readonly string AddPhotoFailedStr = Localization.ML.GetText("INF_FailedtoAddFile", "{0} photo(s) add fail!");

        /// <summary>
        /// 请重试一次
        /// </summary>
        public static readonly string PleaseRetryStr = Localization.ML.GetText("TGS_FailedRetryAgain", "Please try again!");

        /// <summary>
        /// 当向 Camera 添加图片时请保持 App 处于打开状态
        /// </summary>
        public static readonly string KeepAppRunningWhenAddingStr = Localization.ML.GetText("TGS_KeepAppRunningWhenAdding", "Tips:\nWhile you add photo(s) to Camera Roll, please keep TunesGo App open. Otherwise it may cut off the photo import!");

        /// <summary>
        /// 当删除 Camera 图片时请保持 App 处于打开状态.
        /// </summary>
        public static readonly string KeepAppRunningWhenDeletingStr = Localization.ML.GetText("TGS_KeepAppRunningWhenDeleting", "Tips:\nWhile you delete camera photo(s), please keep TunesGo App open. Otherwise it may cut off the photo delete!");

        /// <summary>
        /// 正在删除照片请稍后
        /// </summary>
        public static readonly string WaitDeletingStr = Localization.ML.GetText("TGS_WaitDeleting", "Deleting, Please wait...");
    }
}
