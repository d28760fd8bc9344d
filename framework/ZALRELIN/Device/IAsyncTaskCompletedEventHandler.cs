namespace ZALRELIN.Device
{
	public delegate void IAsyncTaskCompletedEventHandler(object sender, IAsyncTaskCompletedEventArgs e);
}
