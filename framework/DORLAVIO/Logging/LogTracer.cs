namespace DORLAVIO.Logging
{
	/// <summary>The log tracer the parts import under the alias LT; no part calls it.</summary>
	public static class LogTracer
	{
	}
}
