using System;

namespace Bralerio.Shared
{
	/// <summary>
	/// Date calculations.
	/// </summary>
	public class DateLibrary
	{
		/// <summary>
		/// Age at calcDate of one born on dob: the completed years when alb (age last birthday),
		/// else the age nearer birthday (one more from six months past the last birthday).
		/// </summary>
		public static int CalculateAge(bool alb, DateTime dob, DateTime calcDate)
		{
			int age = calcDate.Year - dob.Year;
			if (calcDate.Date < dob.Date.AddYears(age))
				age--;
			if (!alb && calcDate.Date >= dob.Date.AddYears(age).AddMonths(6))
				age++;
			return age;
		}
	}
}
