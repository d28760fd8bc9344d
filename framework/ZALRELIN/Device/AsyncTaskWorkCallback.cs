namespace ZALRELIN.Device
{
	public delegate bool AsyncTaskWorkCallback(AsyncTask task, object userState);
}
