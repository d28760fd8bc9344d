namespace ZALRELIN.Device
{
	public delegate bool AsyncTaskFunc(AsyncTask task);
}
