namespace ZALRELIN.Device.Android
{
    /// <summary>A file manager that can give a folder of the phone to the user id of an app.</summary>
    public interface IUpdateDirectoryUserID
    {
        bool UpdateDirectoryUserId(int userId, string path);
    }
}
