/*
 * Defines the numbers the root helper exchanges with its callers: root status as single-bit
 * values, an online or offline work mode, result codes and event callback kinds. Every member has
 * an explicit value, so changing one changes what a stored or received number means.
 */
using System.Reflection;


namespace DrFone.RootHelper
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public enum RootStatusFlags
	{
		NotRoot = 0, //手机没有root
		IsAdbRoot = 0x00000001, //adb具有root权限
		IsPublicRoot = 0x00000002, //手机有公共的root权限，这是我们期望出现的一个结果
		IsPrivateRoot = 0x00000004, //手机有私有的root权限（仅救砖服务）
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public enum RootWorkMode
	{
		Online = 0, //联网模式。采用网络验证，可以实时更新
		Offline = 1, //脱机模式。采用本地验证，无法实时更新
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public enum WSRootResultCode
	{
		InvalidPara = 1, //无效参数，函数参数为空、数组大小为0等
		NoSuchFileOrDirectory = 2, //当启用otherfiles验证和4.1或者4.2的二进制反向验证比对时，若无法找到对应验证文件则返回
		NetError = 3, //网络错误，当root模式为联网模式时才会出现, 域名解析失败或者HTTP返回非200
		UnknownNetError = 4, //未知的网络错误，当root模式为联网模式时才会出现, http调用错误
		SubmitRootResultFailed = 5, //提交结果失败
		QueryDefaultRootFailed = 6, //查询缺省解决方案失败
		RootResourceNotFound = 7, //在销售端没有找到 root 资源

		Su8NotExists = 100, //su8不存在
		SuNotExists = 101, //su不存在
		Su8NotAvailAfterReboot = 103, //reboot之后su8仍不可用
		WaitDeviceTimeExpired = 104, //等待设备进行操作超时//通常为经过的时间超过了设备检测超时时间或者超过了 adb 执行（shell） 超时
		AdbExecTimeExpired = 105, //adb执行超时
		ConnectFailed = 106, //连接失败
		NoAnyDevice = 107, //无任何可用设备
		NoAnySolution = 108, //无任何可用解决方案
		RootFailed = 109, //root失败
		InvalidPlugin = 110, //无效插件
		FileMapIsEmpty = 111, //与当前设备对应的文件映射列表为null或者没有任何元素
									
	}

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public enum EventCallback_Type    
	{
		DeviceWillReboot = 0x00000001,                          //即将重启
		DeviceDoneReboot = 0x00000002,                          //已经重启
		DeivceWillDisconnected = 0x00000003,                    //收到断线事件
		DeivceReconnected = 0x00000004,                         //收到重连事件
		DeviceWillRequestAdbShellAuth = 0x00000005,						  //adb执行shell，即将请求授权
		DeviceDoneRequestAdbShellAuth = 0x00000006,						  //adb执行shell，请求授权完成
		DeivceWaitForUSBDebugAuth = 0x00000007,                 //插件中设备操作,等待用户授权以便进行adb shell
		DeviceIsOffline = 0x00000008,                           //设备处于offline状态
		DeviceWaitForConnected = 0x00000009,			        //设备等待连接
		RootMethodBegin=0x0000000A,                             //开始执行root方法
		RootMethodEnd=0x0000000B,                               //结束执行root方法
		VerifyAppDisplay=32,
		VerifyAppDisappear=33,
		VerifyAppFailure=34,

		WillRemoteSolutionsMatch = 0x191,                       //云端解决方案将要执行匹配工作
		RemoteSolutionsMatchSuccess = 0x192,                    //云端解决方案的匹配工作执行成功
		RemoteSolutionsMatchFail = 0x193,			            //云端解决方案的匹配工作执行失败
		WillRemoteSolutionDownload = 0x194,						//将要开始下载云端的解决方案
		RemoteSolutionDownloadSuccess = 0x195,					//下载云端解决方案成功
		RemoteSolutionDownloadFail = 0x196,						//下载云端解决方案失败
	}	


}
