namespace ZALRELIN.Device
{
    public delegate void SmsNotificationEventHandler(object sender, SmsNotificationEventArgs e);
}
