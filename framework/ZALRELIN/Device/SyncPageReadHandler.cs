namespace ZALRELIN.Device
{
	public delegate void SyncPageReadHandler(object sender, SyncPageReadEventArgs e);
}
