/*
 * Adds the PC target folder to the media operation contract and declares two callbacks: one
 * returns a dialog result for an existing file path, the other returns a bool for a collection of
 * media categories.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TunesGo.DeviceRes.MediaCommon
{
    public interface IExportToPC : IOperateMedia
    {        
        /// <summary>
        /// 迁移文件夹
        /// </summary>
        string ExportFilePath{get;}
    }

    /// <summary>
    /// 判断是否存在
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public delegate DialogResult IsFileExistHandler(string filePath);

    public delegate bool IsRegisterHelperHandler(ICollection categoryMedias);
}
