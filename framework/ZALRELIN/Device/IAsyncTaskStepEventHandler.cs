namespace ZALRELIN.Device
{
	public delegate void IAsyncTaskStepEventHandler(object sender, IAsyncTaskStepEventArgs e);
}
