namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// Keep this in step with CommonForm.ExportType, which has identical members.
    /// </summary>
    public enum ExportType
    {
        Normal,               //default show normal text 
        OpenFile,             //loading file success
        CopyToPC,             //Copy to PC success
        CutToPC              //Cut to PC success           
    }
}
