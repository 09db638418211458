using System.Collections;

namespace Bralerio.AppServices.Exception
{
	/// <summary>
	/// A collection of errors.
	/// </summary>
	public class ErrorCollection : CollectionBase
	{
	}
}
