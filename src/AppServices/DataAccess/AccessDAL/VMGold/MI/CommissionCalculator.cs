/*
 * Builds commission-receivable rows from policy premium data and stores them through stored
 * procedures. SaveCommissionRecievable calls GetCommissionRecievable, which loads the full rate
 * table once, expands every policy into its premium due dates, matches each due date against the
 * rate slabs, and returns a five-column table. Each resulting row is then written with
 * spCommissionRecievableSave. UpdateCommissionRecievable skips the calculation and writes a
 * caller-supplied table of the same shape with spCommissionRecievableUpdate.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MI;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;


namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI
{
	/// 
	/// Summary description for CommissionCalculator.
	/// 
	public class CommissionCalculator : ICommissionCalculatorDAL
	{
		private DataLib dataLibrary = null;

		public CommissionCalculator(DataLib datalib)
		{
			dataLibrary = datalib;
		}

		public void SaveCommissionRecievable(DataTable dtPolicyDetails)
		{			
			IDbDataParameter[] prmSP = null;	
			try
			{
				DataTable dtCommisionRateDetails = GetCommissionRecievable(dtPolicyDetails);
			
				// The five parameters are built once, and only their values change per row, so
				// each stored-procedure call receives that row's values in this fixed order. An
				// empty result writes nothing.
				prmSP = new IDbDataParameter[5];
				prmSP[0] = new OleDbParameter("@PremDepoKey",OleDbType.Integer);
				prmSP[1] = new OleDbParameter("@DueDate",OleDbType.Date);
				prmSP[2] = new OleDbParameter("@Premium",OleDbType.Double);
				prmSP[3] = new OleDbParameter("@PoliYear",OleDbType.SmallInt);
				prmSP[4] = new OleDbParameter("@CommReceivable",OleDbType.Double);

				foreach(DataRow dr in dtCommisionRateDetails.Rows)
				{
					prmSP[0].Value = dr["PremDepoKey"];
					prmSP[1].Value = dr["DueDate"];
					prmSP[2].Value = dr["Premium"];
					prmSP[3].Value = dr["PoliYear"];
					prmSP[4].Value = dr["CommReceivable"];

					dataLibrary.ExecuteNonQuery(CommandType.StoredProcedure ,"spCommissionRecievableSave", prmSP);
				}
			}
			finally
			{			
				prmSP = null;
			}		
		}		

		public void UpdateCommissionRecievable(DataTable dtCommisionRateDetails)
		{			
			IDbDataParameter[] prmSP = null;	
			try
			{
				prmSP = new IDbDataParameter[5];
				prmSP[0] = new OleDbParameter("@PremDepoKey",OleDbType.Integer);
				prmSP[1] = new OleDbParameter("@DueDate",OleDbType.Date);
				prmSP[2] = new OleDbParameter("@Premium",OleDbType.Double);
				prmSP[3] = new OleDbParameter("@PoliYear",OleDbType.SmallInt);
				prmSP[4] = new OleDbParameter("@CommReceivable",OleDbType.Double);

				// Expects the columns PremDepoKey, DueDate, Premium, PoliYear and CommReceivable,
				// the same shape GetCommissionRecievable produces.
				foreach(DataRow dr in dtCommisionRateDetails.Rows)
				{
					prmSP[0].Value = dr["PremDepoKey"];
					prmSP[1].Value = dr["DueDate"];
					prmSP[2].Value = dr["Premium"];
					prmSP[3].Value = dr["PoliYear"];
					prmSP[4].Value = dr["CommReceivable"];

					dataLibrary.ExecuteNonQuery(CommandType.StoredProcedure ,"spCommissionRecievableUpdate", prmSP);
				}
			}
			finally
			{			
				prmSP = null;
			}		
		}		
		
		/// <summary>
		/// Produces one row for every pairing of a premium installment with a rate row that matches
		/// it. Several matching rate rows give several rows for the same installment, and an
		/// installment with no match gives none.
		/// </summary>
		private DataTable GetCommissionRecievable(DataTable dtPolicyDetails)
		{
			DateTime dtValue;
			int intTerm;
			int intPremTerm;				
			int intToYear;				
			int intCommPoliYear;			
			long intSumAssured;				
			double dblAnnuPrem;							
			DataTable objCommDetails = new DataTable();
			DataRow drNew = null;
			// Loaded once, then scanned in full for every installment of every policy.
			DataTable dtCommisionRateDetails = GetCommissionRates();  
			objCommDetails.Columns.Add("PremDepoKey", typeof(Int32));
			objCommDetails.Columns.Add("DueDate", typeof(DateTime));
			objCommDetails.Columns.Add("Premium", typeof(Double));
			objCommDetails.Columns.Add("PoliYear", typeof(Int16));
			objCommDetails.Columns.Add("CommReceivable", typeof(Double));
							
			for (int  iRows = 0;iRows < dtPolicyDetails.Rows.Count ;iRows++)		
			{						
				intTerm = Convert.ToInt32(dtPolicyDetails.Rows[iRows]["Term"]);
				intPremTerm = Convert.ToInt32(dtPolicyDetails.Rows[iRows]["PremTerm"]);
				intSumAssured = Convert.ToInt64(dtPolicyDetails.Rows[iRows]["Sum"]);
				// The annualised premium is used only to choose the rate slab, while the
				// commission is computed from BasiPrem, e.g. AnnuPrem 1000 with mode Q gives 4000
				// for the slab test.
				dblAnnuPrem = GetAnnualPremium(Convert.ToDouble(dtPolicyDetails.Rows[iRows]["AnnuPrem"]), Convert.ToString(dtPolicyDetails.Rows[iRows]["PremMode"]));
				int noOfPrem= Convert.ToInt32(dtPolicyDetails.Rows[iRows]["NoOfPrem"]);
				dtValue = Convert.ToDateTime(dtPolicyDetails.Rows[iRows]["CommDate"]);
				// NoOfPrem sets how many installments are generated; zero or less produces no rows
				// for the policy.
				for(int iPrem = 0; iPrem < noOfPrem;iPrem++)
				{
					// Single-premium policies stop after the first installment, whatever NoOfPrem
					// says.
					if (iPrem>0 && dtPolicyDetails.Rows[iRows]["PaymMode"].ToString() == "S")
					{break;}
					// Each due date is offset from CommDate, not from the previous due date, e.g.
					// mode H with iPrem 3 gives CommDate plus 18 months. A mode other than Y, H,
					// Q, M or S leaves the date unchanged, and it starts at CommDate.
					switch (dtPolicyDetails.Rows[iRows]["PaymMode"].ToString() )
					{
					
						case "Y": dtValue = (Convert.ToDateTime(dtPolicyDetails.Rows[iRows]["CommDate"])).AddYears(iPrem).Date;
							break;
						case "H": dtValue = (Convert.ToDateTime(dtPolicyDetails.Rows[iRows]["CommDate"])).AddMonths(iPrem * 6).Date;
							break;
						case "Q": dtValue = (Convert.ToDateTime(dtPolicyDetails.Rows[iRows]["CommDate"])).AddMonths(iPrem * 3).Date;
							break;
						case "M": dtValue = (Convert.ToDateTime(dtPolicyDetails.Rows[iRows]["CommDate"])).AddMonths(iPrem).Date;
							break;
						case "S": dtValue = (Convert.ToDateTime(dtPolicyDetails.Rows[iRows]["CommDate"])).Date;
							break;
					}

					// The policy year is the DateLibrary.CalculateAge result from CommDate to the
					// due date, plus one.
					intCommPoliYear = Bralerio.Shared.DateLibrary.CalculateAge(true, Convert.ToDateTime(dtPolicyDetails.Rows[iRows]["CommDate"]), dtValue) + 1;
		
					for (int iRow = 0;iRow < dtCommisionRateDetails.Rows.Count;iRow++)
					{
						// A null PoliYearTo means the slab runs up to the policy's premium paying
						// term.
						intToYear = dtCommisionRateDetails.Rows[iRow]["PoliYearTo"] == DBNull.Value ? intPremTerm : Convert.ToInt32(dtCommisionRateDetails.Rows[iRow]["PoliYearTo"]);
					
						if (Convert.ToInt32(dtPolicyDetails.Rows[iRows]["ProdId"]) == Convert.ToInt32(dtCommisionRateDetails.Rows[iRow]["ProdId"]))
						{
							// Every range test below includes both ends. The due date must lie
							// within wefDate..endDate, and term, premium term, sum assured,
							// annualised premium and policy year must each fall inside the slab's
							// From/To bounds.
							if (dtValue >= Convert.ToDateTime(dtCommisionRateDetails.Rows[iRow]["wefDate"]) &&
								dtValue <= Convert.ToDateTime(dtCommisionRateDetails.Rows[iRow]["endDate"]))
							{
								if (intTerm >= Convert.ToInt32(dtCommisionRateDetails.Rows[iRow]["TermFrom"]) &&
									intTerm <= Convert.ToInt32(dtCommisionRateDetails.Rows[iRow]["TermTo"]))
								{
									if (intPremTerm >= Convert.ToInt32(dtCommisionRateDetails.Rows[iRow]["PPtFrom"]) &&
										intPremTerm <= Convert.ToInt32(dtCommisionRateDetails.Rows[iRow]["PPtTo"]))
									{
										if (intSumAssured >= Convert.ToInt64(dtCommisionRateDetails.Rows[iRow]["SumFrom"]) &&
											intSumAssured <= Convert.ToInt64(dtCommisionRateDetails.Rows[iRow]["SumTo"]))
										{
											if (dblAnnuPrem >= Convert.ToDouble(dtCommisionRateDetails.Rows[iRow]["AnnuPremFrom"]) &&
												dblAnnuPrem <= Convert.ToDouble(dtCommisionRateDetails.Rows[iRow]["AnnuPremTo"]))
											{
												
												if (intCommPoliYear >= Convert.ToInt32(dtCommisionRateDetails.Rows[iRow]["PoliYearFrom"])  && 
													intCommPoliYear <= intToYear)
												{
													drNew = objCommDetails.NewRow();
													drNew["PremDepoKey"] = dtPolicyDetails.Rows[iRows]["PremDepoKey"];
													drNew["DueDate"] = dtValue;
													drNew["Premium"] = dtPolicyDetails.Rows[iRows]["BasiPrem"];
													drNew["PoliYear"] = intCommPoliYear;
													// Commission is the installment's BasiPrem
													// multiplied by Rate as a percentage, e.g. 5000 at
													// rate 7.5 gives 375.
													drNew["CommReceivable"] = Convert.ToDouble(dtPolicyDetails.Rows[iRows]["BasiPrem"]) *
														(Convert.ToDouble(dtCommisionRateDetails.Rows[iRow]["Rate"]) / 100);													
													objCommDetails.Rows.Add(drNew);													
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}		
			return objCommDetails;
		}

		private DataTable GetCommissionRates()
		{				
			return dataLibrary.GetDataTable("vwCommissionRates", System.Data.CommandType.StoredProcedure);
		}
	
		/// <summary>
		/// Converts a per-installment premium to a yearly figure by multiplying by the number of
		/// installments per year. A single premium is taken as it is. An unrecognised mode returns
		/// 0, which then matches only slabs whose annual premium range includes 0.
		/// </summary>
		private double GetAnnualPremium(double basicPrem, string paymMode)
		{						
			double retVal = 0;
			switch (paymMode)
			{
				case "Y": retVal = basicPrem;
					break;
				case "H": retVal = basicPrem * 2;
					break;
				case "Q": retVal = basicPrem * 4;
					break;
				case "M": retVal = basicPrem * 12;
					break;
				case "S" : retVal = basicPrem;
					break;												
			}

			return retVal;
		}		
	}
}
