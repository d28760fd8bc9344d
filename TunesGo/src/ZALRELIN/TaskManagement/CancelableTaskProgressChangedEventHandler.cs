namespace ZALRELIN.TaskManagement
{
    //Task progress change
    public delegate void CancelableTaskProgressChangedEventHandler(object sender, CancelableTaskProgressChangedEventArgs e);
}
