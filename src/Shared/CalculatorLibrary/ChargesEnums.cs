namespace Bralerio.Shared.CalculatorLibrary
{
	/// <summary>
	/// Enumerations of the charges calculator.
	/// </summary>
	public class ChargesEnums
	{
		/// <summary>TaxID of UCTaxRateMast.</summary>
		public enum TaxTypes
		{
			ServiceTax = 1
		}
	}
}
