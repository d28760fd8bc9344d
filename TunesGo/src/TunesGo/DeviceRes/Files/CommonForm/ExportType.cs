namespace TunesGo.DeviceRes.Files.CommonForm
{
    /// <summary>
    /// Drives the status text shown after a file export. Same members as the Files ExportType.
    /// </summary>
    public enum ExportType
    {
        Normal,               //default show normal text 
        OpenFile,             //loading file success
        CopyToPC,             //Copy to PC success
        CutToPC              //Cut to PC success                      
    }
}
