namespace ZALRELIN.Device
{
	public delegate void DataItemCommitEventHandler(object sender, DataItemCommitEventArgs e);
}
