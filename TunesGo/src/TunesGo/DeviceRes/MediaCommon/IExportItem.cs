/*
 * Contract for one export job run inside a batch export task through Excute; Begin and Complete
 * are its start and end events, Result holds OK, Failed or UserCancelled, NeedSize gives the space
 * it needs, and Tag carries its input.
 */
using System;
using System.Windows.Forms;
using ZALRELIN;
using ZALRELIN.Device;
using ZALRELIN.TaskManagement;

namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>
    /// 导出项 
    /// 线程安全
    /// </summary>
    public interface IExportItem  //2015/09/01  avoid duplicate instantiation 
    {
        void Excute(BatchExportTask task);

        string Name { get; }

        object Tag { get; set; }    //任务，传入的唯一参数

        long NeedSize { get; }      //需要大小

        ExportResult Result { get; }

        event EventHandler Begin;       // 任务执行

        event EventHandler Complete;        // 任务结束
    }
}
