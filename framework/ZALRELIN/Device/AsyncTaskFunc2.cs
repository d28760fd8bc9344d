namespace ZALRELIN.Device
{
	public delegate bool AsyncTaskFunc<T1, T2>(AsyncTask task, T1 arg1, T2 arg2);
}
