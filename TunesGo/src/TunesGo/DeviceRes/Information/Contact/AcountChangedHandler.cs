namespace TunesGo.DeviceRes.Information.Contact
{
    //save current account for tab
    public delegate void AcountChangedHandler(object sender, AccountItem item);
}
