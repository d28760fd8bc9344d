namespace ZALRELIN.Device
{
	public delegate void SyncCompletedHandler(object sender, SyncCompletedEventArgs e);
}
