namespace Bralerio.AppServices.Exception
{
	/// <summary>
	/// Exception raised by the application services, wrapping the error that caused it.
	/// </summary>
	public class Exception : System.Exception
	{
		public Exception(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
