namespace ZALRELIN.Device
{
	public delegate void DataItemChangeEventHandler(object sender, DataItemChangeEventArgs e);
}
