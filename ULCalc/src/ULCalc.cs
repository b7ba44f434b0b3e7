/*
 * Runs a product calculator for one policy projection: DoCalc reads the person, input and profile
 * packets into fields, checks each choice against the profile, builds the rate-table key names,
 * loads the rate file, and then runs the requested action. The helper methods talk to each other
 * only through these fields. CalcLoopYear reads MP, MW, ML, Premium, Exchange and the rates, then
 * writes per-age value arrays and a lapse age. SearchRoutine changes one of those inputs and calls
 * CalcLoopYear again and again to solve for a target. CalcGuideline and CalcTarget save the inputs
 * they change and restore them when done. All of this needs DoCalc's setup, and the rate load
 * through TheRate, to run first.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Diagnostics;
using Library;

namespace ULCalc
{
	/// <summary>
	/// Holds one run's inputs and results in fields, so each DoCalc call overwrites what the last
	/// call left behind.
	/// </summary>
	public class ULCalc : ProdCalc
	{
		/// <summary>
		/// Takes the reported version and comment from the executing assembly's file version info,
		/// and sets RPath to the assembly's folder so the debug file and rate resource can be found
		/// next to it.
		/// </summary>
		public ULCalc()
		{
			FileVersionInfo fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo( System.Reflection.Assembly.GetExecutingAssembly().Location );
			VNum = fileInfo.FileVersion;
			Comment = fileInfo.Comments;
			RPath = new System.Uri( System.Reflection.Assembly.GetExecutingAssembly().CodeBase ).LocalPath;
			// Cuts the local path just after its last backslash, so RPath ends in a separator and
			// later code can append file names straight onto it.
			RPath = RPath.Substring( 0, RPath.LastIndexOf( '\\' ) + 1 );

			// Sets the reported version to the fixed value "1", replacing the file version read
			// above.
			VNum = "1";
		}

		/// <summary>
		/// Holds the running state of one projection basis in CalcLoopYear. AV, loan_bal, load_bal,
		/// DBA, DBO and the t_ totals carry over from year to year. The m_ arrays and the a_
		/// amounts are cleared by ResetYear at the start of each policy year.
		/// </summary>
		protected class Numbers
		{
			/// <summary>
			/// The m_ arrays are indexed by policy month 0 to 11 and hold the cash flow applied in
			/// that month. s_cost is indexed by attained age, like the class-level arrays.
			/// </summary>
			public decimal[] m_prem = new decimal[12];
			public decimal[] m_with = new decimal[12];
			public decimal[] m_loan = new decimal[12];
			public decimal[] s_cost = new decimal[100];

			public decimal DBV;
			public decimal DBA;
			public int DBO;

			public decimal DB;

			public decimal a_1035;
			public decimal a_lump;
			public decimal a_prem;
			public decimal a_with;
			public decimal a_loan;

			public decimal t_prem;
			public decimal t_with;
			public decimal t_loan;

			public decimal r_g;
			public decimal r_i;
			public decimal r_i_mab;
			public decimal r_i_mab_tier;
			public decimal r_loan;

			public decimal AV;
			public decimal SV;

			public decimal fee_policy;
			public decimal fee_year;
			public decimal fee_month;
			public decimal fee_prem;
			public decimal fee_with;
			public decimal fee_loan;

			public decimal COI;
			public decimal COE;
			public decimal COR;
			public decimal flat;
			public decimal Lita;

			/// <summary>
			/// s_mode picks how surrender charges work. Mode 0 fills s_cost as a schedule. Mode 1
			/// builds load_bal from expense charges and gives it back into AV in later years.
			/// </summary>
			public int s_mode;
			public decimal load_bal;
			public decimal loan_bal;

			/// <summary>
			/// Clears only the monthly cash-flow arrays and the annual amounts. Account value,
			/// balances and running totals must survive from one year to the next.
			/// </summary>
			public void ResetYear()
			{
				for( int i = 0; i < 12; i++ )
				{
					m_prem[i] = 0.0M;
					m_with[i] = 0.0M;
					m_loan[i] = 0.0M;
				}

				a_1035 = 0.0M;
				a_lump = 0.0M;
				a_prem = 0.0M;
				a_with = 0.0M;
				a_loan = 0.0M;
			}
		}

		/// <summary>
		/// Holds one additional insured rider's inputs, its table-rating factors and its own
		/// rate-key names. DoCalc fills it and adds it to AIRList, and CalcMinimum and CalcLoopYear
		/// read it back.
		/// </summary>
		protected class AIRItem
		{
			public int AgeStart;
			public int AgeStop;
			public int Sex;
			public int Class;
			public string Table;
			public decimal TableCOI;
			public decimal TableMAP;

			public bool Flat;
			public decimal FlatAmount;
			public int FlatYears;

			public bool ADB;
			public decimal ADBAmount;
			public int ADBExtra;
			public int ADBExpire;

			/// <summary>
			/// Indexed by the rider insured's own attained age, from AgeStart up to AgeStop, and
			/// not by the base insured's age.
			/// </summary>
			public decimal[] DBA = new decimal[100];

			public string key_sex;
			public string key_class;
			public string key_g_coi;
			public string key_i_coi;
			public string key_adb;
			public string key_map_coi;
			public string key_map_adb;
		}

		private Library.Debug TheDebug;
		private Rate TheRate;
		private System.DateTime Today;
		private System.DateTime DateOfProposal;

		private string ProdIndex;

		private string StateCode;
		private int AgeStart;
		private int AgeStop;
		private int Sex;
		private int Class;
		private string Table;
		private decimal TableCOI;
		private decimal TableMAP;

		private bool Flat;
		private decimal FlatAmount;
		private int FlatYears;

		private bool ADB;
		private decimal ADBAmount;
		private int ADBExtra;
		private int ADBExpire;

		private bool WP;
		private int WPExtra;
		private int WPExpire;

		private bool CR;
		private int CRUnits;
		private int CRAgeRider;
		private int CRExpire;
		private int CRExpireRider;
		private decimal UnitAmount;
		private decimal UnitPremium;

		private bool TR;
		private decimal TRAmount;
		private int TRYears;

		private bool AIR;
		private int AIRExpire;
		/// <summary>
		/// Contains only AIRItem objects; CalcMinimum and CalcLoopYear cast each entry back to
		/// AIRItem.
		/// </summary>
		private ArrayList AIRList = new ArrayList();

		private bool MAB;
		private bool GH;

		/// <summary>
		/// Parallel to IndexMode: entry k is the number of payments per year for mode k. Modes 3 to
		/// 6 all pay 12 times a year.
		/// </summary>
		private int[] Frequency = new int[7];
		private string[] IndexMode = new string[7];

		/// <summary>
		/// IndexClass gives the profile key name for each Class value 0 to 2. ExtraFactor is
		/// indexed by the ADBExtra and WPExtra values 0 to 2 and is used as a multiplier on rider
		/// charges.
		/// </summary>
		private string[] IndexClass = new string[3];
		private decimal[] ExtraFactor = new decimal[3];

		private decimal Exchange;
		private decimal Premium;
		private int ModePrem;
		private int ModeWith;
		private int ModeLoan;

		private bool Comply7Pay;

		private decimal GRate;
		private decimal IRate;
		private decimal LRate;
		private decimal MABRate;

		private bool BA;
		private decimal BAAmount;
		private decimal BARate;

		/// <summary>
		/// Per-age schedules hold 100 entries indexed by attained age, so every age from AgeStart
		/// up to AgeStop must stay below 100.
		/// </summary>
		private decimal[] MP = new decimal[100];
		private decimal[] MW = new decimal[100];
		private decimal[] ML = new decimal[100];

		private decimal[] DBA = new decimal[100];
		private int[] DBO = new int[100];

		/// <summary>
		/// Each lapse value is the age at which CalcLoopYear stopped for that basis. It equals
		/// AgeStop when the policy never shut down.
		/// </summary>
		private int ILapse;
		private int MLapse;
		private int GLapse;
		private bool IsMEC;

		private decimal[] AP = new decimal[100];
		private decimal[] AW = new decimal[100];
		private decimal[] AL = new decimal[100];

		private decimal[] TP = new decimal[100];
		private decimal[] TW = new decimal[100];
		private decimal[] TL = new decimal[100];

		private decimal[] IAV = new decimal[100];
		private decimal[] ISV = new decimal[100];
		private decimal[] IDB = new decimal[100];

		private decimal[] MAV = new decimal[100];
		private decimal[] MSV = new decimal[100];
		private decimal[] MDB = new decimal[100];

		private decimal[] GAV = new decimal[100];
		private decimal[] GSV = new decimal[100];
		private decimal[] GDB = new decimal[100];

		/// <summary>
		/// Guideline results from CalcGuideline, copied to every age. PAY is nonzero only in the
		/// first seven policy years.
		/// </summary>
		private decimal[] GSP = new decimal[100];
		private decimal[] GLP = new decimal[100];
		private decimal[] PAY = new decimal[100];

		/// <summary>
		/// TAP and MAP are annual amounts; TMP and MMP are the same amounts per payment in ModePrem
		/// mode.
		/// </summary>
		private decimal TAP;
		private decimal TMP;
		private decimal MAP;
		private decimal MMP;

		private string key_sex;
		private string key_class;
		private string key_g_coi;
		private string key_i_coi;
		private string key_g_tr;
		private string key_i_tr;
		private string key_adb;
		private string key_wp;
		private string key_percent;
		private string key_lita;
		private string key_s_rate;
		private string key_s_step;
		private string key_map_coi;
		private string key_map_adb;
		private string key_map_wp;
		private string key_map_tr;

		private bool has_income;

		/// <summary>
		/// Fills in every input field in a fixed order and throws on the first invalid value, then
		/// clears DataOut and writes the outputs for Action. Many later checks use values set
		/// earlier: the ADB and TR limits read DBA[AgeStart], and the key names need StateCode, Sex
		/// and Class. That order must be kept.
		/// </summary>
		public override void DoCalc( ProdProfile Profile, Packet DataPerson, Packet DataIn, Packet DataOut, string Action )
		{

			// Calculator Constants
			Frequency[0] = 1;
			Frequency[1] = 2;
			Frequency[2] = 4;
			Frequency[3] = 12;
			Frequency[4] = 12;
			Frequency[5] = 12;
			Frequency[6] = 12;

			IndexMode[0] = "Annually";
			IndexMode[1] = "Semiannually";
			IndexMode[2] = "Quarterly";
			IndexMode[3] = "Monthly";
			IndexMode[4] = "PAM";
			IndexMode[5] = "PD";
			IndexMode[6] = "GA";

			IndexClass[0] = "Standard";
			IndexClass[1] = "Nonsmoker";
			IndexClass[2] = "Healthy";

			ExtraFactor[0] = 0.00M;
			ExtraFactor[1] = 1.00M;
			ExtraFactor[2] = 2.00M;

			// Debugging
			string DebugFile = string.Empty;
			// A debug file path is set only when Debug is 1 and the action is VALUES. For any
			// other run the Debug object is built with an empty path.
			if( DataIn.GetInt32( "Debug" ) == 1 )
				switch( Action.Trim().ToUpper() )
				{
					case "VALUES":
						DebugFile = RPath + "Debug.txt";
						break;
				}
			TheDebug = new Library.Debug( DebugFile );

			// Data Model and Markup Libraries
			TheRate = new Rate();

			// Product Profile Settings
			Today = System.DateTime.Today;
			DateOfProposal = DataIn.GetDateTime( "DateOfProposal" );
			// Compares only the date part of DateOfProposal, so any time of day today passes.
			if( DateOfProposal.Date != Today )
				throw new Exception( "\"DateOfProposal\" must be equal to today" );

			ProdIndex = Profile.GetString( "Index" );
			object DateOn = Profile.GetData( "DateOn" );
			object DateOff = Profile.GetData( "DateOff" );
			bool Fail = false;
			// The product is active from DateOn, counting that date, up to DateOff, not counting
			// that date. A missing DateOn fails. A missing DateOff means the product has no end
			// date.
			if( DateOn is System.DateTime )
				if( DateOfProposal >= (System.DateTime) DateOn )
				{
					if( DateOff is System.DateTime )
					{
						if( DateOfProposal >= (System.DateTime) DateOff ) Fail = true;
						else Fail = false;
					}
					else Fail = false;
				}
				else Fail = true;
			else Fail = true;
			if( Fail ) throw new Exception( "Product \"" + ProdIndex + "\" not active on " + DateOfProposal.ToString( "d" ) );

			StateCode = DataPerson.GetString( "ClientStateCode" ).Trim().ToUpper();
			if( Profile.GetInt32( "State()." + StateCode ) == 0 )
				throw new Exception( "Product \"" + ProdIndex + "\" not available in state \"" + StateCode + "\"" );

			// A date of birth, when given, takes priority over a stated age. Profile setting
			// Age().Mode picks the age rule used by CalculateAge.
			if( DataPerson.TestValue( "ClientDOB" ) ) AgeStart = CalculateAge( DataPerson.GetDateTime( "ClientDOB" ), DateOfProposal, Profile.GetInt32( "Age().Mode" ) );
			else AgeStart = DataPerson.GetInt32( "ClientAge" );
			if( AgeStart < Profile.GetInt32( "Age().IssueMin" ) || AgeStart > Profile.GetInt32( "Age().IssueMax" ) )
				throw new Exception( "Product \"" + ProdIndex + "\" not available at age " + AgeStart );

			AgeStop = Profile.GetInt32( "Age().Expire" );

			Sex = DataPerson.GetInt32( "ClientSex" );
			if( Sex < 0 || Sex > 1 ) throw new Exception( "Invalid \"ClientSex\"" );

			Class = DataIn.GetInt32( "Class" );
			if( Class < 0 || Class > 2 ) throw new Exception( "Invalid \"Class\"" );
			if( Profile.GetInt32( "Class()." + IndexClass[Class] ) == 0 )
				throw new Exception( "Selected \"Class\" invalid for base insured for product \"" + ProdIndex + "\"" );

			Table = DataIn.GetString( "Table" );
			if( Table.Length == 0 ) Table = "None";
			if( Profile.GetInt32( "TableRating()." + Table ) == 0 )
				throw new Exception( "Selected \"Table\" invalid for base insured for product \"" + ProdIndex + "\"" );
			// An empty Table becomes "None". TableRating leaves TableCOI and TableMAP at their
			// current values for "None" or any unlisted letter.
			TableRating( Table, ref TableCOI, ref TableMAP );

			Flat = DataIn.GetBoolean( "Flat" );
			if( Flat )
			{
				FlatAmount = DataIn.GetDecimal( "FlatAmount" );
				FlatYears = DataIn.GetInt32( "FlatYears" );
			}

			// This range check runs even when Flat is false, using whatever FlatYears already
			// holds.
			if( FlatYears < 0 || FlatYears > AgeStop - AgeStart ) 
				throw new Exception( "\"FlatYears\" must be from 0 to " + ( AgeStop - AgeStart ) );

			// Face amounts and death benefit options are read per attained age. Later code
			// compares each age with the one before it to find increases and option changes.
			for( int year = AgeStart; year < AgeStop; year++ )
				DBA[year] = DataIn.GetDecimal( "DBA", year );
			for( int year = AgeStart; year < AgeStop; year++ )
				DBO[year] = DataIn.GetInt32( "DBO", year );

			ADB = DataIn.GetBoolean( "ADB" );
			if( ADB )
			{
				if( Profile.Exists( "ADB().Root" ) )
				{
					if( AgeStart < Profile.GetInt32( "ADB().IssueMin" ) || AgeStart > Profile.GetInt32( "ADB().IssueMax" ) )
						throw new Exception( "ADB not available at age " + AgeStart );

					ADBAmount = DataIn.GetDecimal( "ADBAmount" );
					decimal min = Profile.GetDecimal( "ADB().MinAmount" );
					// The ADB amount may not exceed the smaller of the profile maximum and the
					// first-year base face amount.
					decimal max = Math.Min( Profile.GetDecimal( "ADB().MaxAmount" ), DBA[AgeStart] );
					if( ADBAmount < min || ADBAmount > max ) throw new Exception( "\"ADBAmount\" must be from " + min + " to " + max );

					ADBExtra = DataIn.GetInt32( "ADBExtra" );
					if( ADBExtra < 0 || ADBExtra > 2 ) throw new Exception( "Invalid \"ADBExtra\"" );

					ADBExpire = Profile.GetInt32( "ADB().Expire" );
				}
				else throw new Exception( "ADB not available for product \"" + ProdIndex + "\"" );
			}

			WP = DataIn.GetBoolean( "WP" );
			if( WP )
			{
				if( Profile.Exists( "WP().Root" ) )
				{
					if( AgeStart < Profile.GetInt32( "WP().IssueMin" ) || AgeStart > Profile.GetInt32( "WP().IssueMax" ) )
						throw new Exception( "WP not available at age " + AgeStart );

					WPExtra = DataIn.GetInt32( "WPExtra" );
					if( WPExtra < 0 || WPExtra > 2 ) throw new Exception( "Invalid \"WPExtra\"" );
					WPExpire = Profile.GetInt32( "WP().Expire" );
				}
				else throw new Exception( "WP not available for product \"" + ProdIndex + "\"" );
			}

			CR = DataIn.GetBoolean( "CR" );
			if( CR )
			{
				if( Profile.Exists( "CR().Root" ) )
				{
					if( AgeStart < Profile.GetInt32( "CR().IssueMin" ) || AgeStart > Profile.GetInt32( "CR().IssueMax" ) )
						throw new Exception( "CR not available at age " + AgeStart );

					CRUnits = DataIn.GetInt32( "CRUnits" );
					int min = Profile.GetInt32( "CR().MinUnits" );
					int max = Profile.GetInt32( "CR().MaxUnits" );
					if( CRUnits < min || CRUnits > max ) throw new Exception( "\"CRUnits\" must be from " + min + " to " + max );

					CRAgeRider = DataIn.GetInt32( "CRAgeRider" );
					if( CRAgeRider < Profile.GetInt32( "CR().AgeRider().IssueMin" ) || CRAgeRider > Profile.GetInt32( "CR().AgeRider().IssueMax" ) )
						throw new Exception( "CR not available at rider age " + CRAgeRider );

					CRExpire = Profile.GetInt32( "CR().Expire" );
					CRExpireRider = Profile.GetInt32( "CR().AgeRider().Expire" );
					UnitAmount = Profile.GetDecimal( "CR().UnitAmount" );
					UnitPremium = Profile.GetDecimal( "CR().UnitPremium" );
				}
				else throw new Exception( "CR not available for product \"" + ProdIndex + "\"" );
			}

			TR = DataIn.GetBoolean( "TR" );
			if( TR )
			{
				if( Profile.Exists( "TR().Root" ) )
				{
					if( AgeStart < Profile.GetInt32( "TR().IssueMin" ) || AgeStart > Profile.GetInt32( "TR().IssueMax" ) )
						throw new Exception( "TR not available at age " + AgeStart );

					TRAmount = DataIn.GetDecimal( "TRAmount" );
					decimal min = Profile.GetDecimal( "TR().MinAmount" );
					// The term rider amount may be at most three times the first-year base face
					// amount.
					decimal max = DBA[AgeStart] * 3.0M;
					if( TRAmount < min || TRAmount > max ) throw new Exception( "\"TRAmount\" must be from " + min + " to " + max );

					TRYears = DataIn.GetInt32( "TRYears" );
					int min_years = Profile.GetInt32( "TR().MinYears" );
					int max_years = Profile.GetInt32( "TR().MaxYears" );
					if( TRYears < min_years || TRYears > max_years ) throw new Exception( "\"TRYears\" must be from " + min_years + " to " + max_years );
				}
				else throw new Exception( "TR not available for product \"" + ProdIndex + "\"" );
			}

			MAB = DataIn.GetBoolean( "MAB" );
			if( MAB )
			{
				if( Profile.GetInt32( "MAB().State()." + StateCode ) == 0 )
					throw new Exception( "MAB not available for product \"" + ProdIndex + "\" in state \"" + StateCode + "\"" );

				MABRate = Profile.GetDecimal( "MAB().Rate" );
			}

			GH = DataIn.GetBoolean( "GH" );
			if( GH ) if( Profile.GetInt32( "GH().State()." + StateCode ) == 0 )
					throw new Exception( "GH not available for product \"" + ProdIndex + "\" in state \"" + StateCode + "\"" );

			ModePrem = DataIn.GetInt32( "ModePrem" );
			if( ModePrem < 0 || ModePrem > 6 ) throw new Exception( "Invalid \"ModePrem\"" );
			if( Profile.GetInt32( "Mode(Premium)." + IndexMode[ModePrem] ) == 0 )
				throw new Exception( "Selected \"ModePrem\" invalid for product \"" + ProdIndex + "\"" );

			ModeWith = DataIn.GetInt32( "ModeWith" );
			if( ModeWith < 0 || ModeWith > 6 ) throw new Exception( "Invalid \"ModeWith\"" );
			if( Profile.GetInt32( "Mode(Withdrawal)." + IndexMode[ModeWith] ) == 0 )
				throw new Exception( "Selected \"ModeWith\" invalid for product \"" + ProdIndex + "\"" );

			ModeLoan = DataIn.GetInt32( "ModeLoan" );
			if( ModeLoan < 0 || ModeLoan > 6 ) throw new Exception( "Invalid \"ModeLoan\"" );
			if( Profile.GetInt32( "Mode(Loan)." + IndexMode[ModeLoan] ) == 0 )
				throw new Exception( "Selected \"ModeLoan\" invalid for product \"" + ProdIndex + "\"" );

			Exchange = DataIn.GetDecimal( "Exchange" );
			Premium = DataIn.GetDecimal( "Premium" );
			// MP, MW and ML are per-payment premium, withdrawal and loan amounts by age. Negative
			// MP or MW entries act as markers that SearchRoutine replaces with the amount it is
			// solving for.
			for( int year = AgeStart; year < AgeStop; year++ )
				MP[year] = DataIn.GetDecimal( "MP", year );
			for( int year = AgeStart; year < AgeStop; year++ )
				MW[year] = DataIn.GetDecimal( "MW", year );
			for( int year = AgeStart; year < AgeStop; year++ )
				ML[year] = DataIn.GetDecimal( "ML", year );
			Comply7Pay = DataIn.GetBoolean( "Comply7Pay" );

			// The bonus tier is on whenever the profile defines it; no input switches it off.
			if( Profile.Exists( "BonusAmount().Root" ) )
			{
				BA = true;
				BAAmount = Profile.GetDecimal( "BonusAmount().Amount" );
				BARate = Profile.GetDecimal( "BonusAmount().Rate" );
			}

			if( DataIn.TestArray( "AIR" ) )
			{
				if( Profile.Exists( "AIR().Root" ) )
				{
					AIR = true;
					if( AgeStart < Profile.GetInt32( "AIR().IssueMin" ) || AgeStart > Profile.GetInt32( "AIR().IssueMax" ) )
						throw new Exception( "AIR's not available at age " + AgeStart );

					int count = DataIn.SizeArray( "AIR" );
					if( count > 0 )
					{
						int max_air = Profile.GetInt32( "AIR().Maximum" );
						if( count > max_air ) throw new Exception( "Maximum of " + max_air + " AIR's" );

						for( int i = 0; i < count; i++ )
						{
							// Each AIR entry must itself be a Packet. Its age, class, table, flat
							// extra and ADB are checked against the AIR() profile limits in the
							// same way as the base insured's.
							object item = DataIn["AIR", i];
							if( item is Packet )
							{
								Packet output = (Packet) item;
								AIRItem air = new AIRItem();

								if( output.TestValue( "AIRDOB" ) ) air.AgeStart = CalculateAge( output.GetDateTime( "AIRDOB" ), DateOfProposal, Profile.GetInt32( "Age().Mode" ) );
								else air.AgeStart = output.GetInt32( "AIRAge" );

								int issue_min = Profile.GetInt32( "AIR().AgeRider().IssueMin" );
								int issue_max = Profile.GetInt32( "AIR().AgeRider().IssueMax" );
								if( air.AgeStart < issue_min || air.AgeStart > issue_max )
									throw new Exception( "AIR[" + i + "] age must be from " + issue_min + " to " + issue_max );

								air.AgeStop = Profile.GetInt32( "AIR().AgeRider().Expire" );

								air.Sex = output.GetInt32( "AIRSex" );
								if( air.Sex < 0 || air.Sex > 1 ) throw new Exception( "AIR[" + i + "] invalid \"AIRSex\"" );

								air.Class = output.GetInt32( "Class" );
								if( air.Class < 0 || air.Class > 2 ) throw new Exception( "AIR[" + i + "] invalid \"Class\"" );
								if( Profile.GetInt32( "AIR().Class()." + IndexClass[air.Class] ) == 0 )
									throw new Exception( "AIR[" + i + "] selected \"Class\" invalid for product \"" + ProdIndex + "\"" );

								air.Table = output.GetString( "Table" );
								if( air.Table.Length == 0 ) air.Table = "None";
								if( Profile.GetInt32( "AIR().TableRating()." + air.Table ) == 0 )
									throw new Exception( "AIR[" + i + "] selected \"Table\" invalid for product \"" + ProdIndex + "\"" );
								TableRating( air.Table, ref air.TableCOI, ref air.TableMAP );

								air.Flat = output.GetBoolean( "Flat" );
								if( air.Flat )
								{
									air.FlatAmount = output.GetDecimal( "FlatAmount" );
									air.FlatYears = output.GetInt32( "FlatYears" );
								}

								if( air.FlatYears < 0 || air.FlatYears > air.AgeStop - air.AgeStart ) 
									throw new Exception( "AIR[" + i + "] \"FlatYears\" must be from 0 to " + ( air.AgeStop - air.AgeStart ) );

								for( int year = air.AgeStart; year < air.AgeStop; year++ )
									air.DBA[year] = output.GetDecimal( "DBA", year );

								air.ADB = output.GetBoolean( "ADB" );
								if( air.ADB )
								{
									if( Profile.Exists( "AIR().ADB().Root" ) )
									{
										if( air.AgeStart < Profile.GetInt32( "AIR().ADB().IssueMin" ) || air.AgeStart > Profile.GetInt32( "AIR().ADB().IssueMax" ) )
											throw new Exception( "AIR[" + i + "] ADB not available at age " + air.AgeStart );

										air.ADBAmount = output.GetDecimal( "ADBAmount" );
										decimal min = Profile.GetDecimal( "AIR().ADB().MinAmount" );
										decimal max = Math.Min( Profile.GetDecimal( "AIR().ADB().MaxAmount" ), air.DBA[air.AgeStart] );
										if( air.ADBAmount < min || air.ADBAmount > max ) throw new Exception( "AIR[" + i + "] \"ADBAmount\" must be from " + min + " to " + max );

										air.ADBExtra = output.GetInt32( "ADBExtra" );
										if( air.ADBExtra < 0 || air.ADBExtra > 2 ) throw new Exception( "AIR[" + i + "] invalid \"ADBExtra\"" );

										air.ADBExpire = Profile.GetInt32( "AIR().ADB().Expire" );
									}
									else throw new Exception( "AIR[" + i + "] ADB not available for product \"" + ProdIndex + "\"" );
								}

								air.key_class = KeyClass( air.Class );
								air.key_sex = KeySex( air.Sex );

								// Product UL100R uses a guaranteed COI key without the class
								// suffix, so for example "COI_Guaranteed_M" instead of
								// "COI_Guaranteed_M_NS".
								if( ProdIndex == "UL100R" ) air.key_g_coi = "COI_Guaranteed_" + air.key_sex;
								else air.key_g_coi = "COI_Guaranteed_" + air.key_sex + "_" + air.key_class;
								air.key_i_coi = "COI_Illustrated_" + air.key_sex + "_" + air.key_class;
								air.key_adb = "ADB_" + air.key_sex;
								air.key_map_coi = air.key_i_coi;
								// For ULP with class 2, the rider's minimum-premium COI rates come
								// from a separate FYRP_AIR table and not from the illustrated COI
								// table.
								if( ProdIndex == "ULP" && air.Class == 2 ) air.key_map_coi = "FYRP_AIR_" + air.key_sex + "_" + air.key_class;
								air.key_map_adb = "FYRP_ADB_" + air.key_sex;

								TheDebug.AppendText( "Rate Keys - AIR[" + i + "]:\r\n" );
								TheDebug.AppendText( "  " + air.key_g_coi + "\r\n" );
								TheDebug.AppendText( "  " + air.key_i_coi + "\r\n" );
								TheDebug.AppendText( "  " + air.key_adb + "\r\n" );
								TheDebug.AppendText( "  " + air.key_map_coi + "\r\n" );
								TheDebug.AppendText( "  " + air.key_map_adb + "\r\n" );
								TheDebug.AppendText( "\r\n" );

								AIRList.Add( air );
							}
							else throw new Exception( "AIR[" + i + "] is not a Library.Packet" );
						}
					}
					AIRExpire = Profile.GetInt32( "AIR().Expire" );
				}
				else throw new Exception( "AIR's not available for product \"" + ProdIndex + "\"" );
			}

			key_class = KeyClass( Class );
			key_sex = KeySex( Sex );

			// These strings must match row names in the loaded rate file; TheRate.GetRate looks
			// rates up by key and age.
			if( ProdIndex == "UL100R" ) key_g_coi = "COI_Guaranteed_" + key_sex;
			else key_g_coi = "COI_Guaranteed_" + key_sex + "_" + key_class;
			key_i_coi = "COI_Illustrated_" + key_sex + "_" + key_class;
			key_g_tr = key_g_coi;
			key_i_tr = "TR_Illustrated_" + key_sex + "_" + key_class;
			key_adb = "ADB_" + key_sex;
			key_wp = "WP_" + key_sex;
			key_percent = "Percent_COI";
			key_lita = "Corridor";
			key_s_rate = "Surr_" + key_sex + "_" + key_class;
			key_s_step = "Surr_Step";
			key_map_coi = "FYRP_COI_" + key_sex + "_" + key_class;
			key_map_adb = "FYRP_ADB_" + key_sex;
			key_map_wp = "FYRP_WP";
			key_map_tr = "FYRP_TR_" + key_sex + "_" + key_class;

			TheDebug.AppendText( "Rate Keys - Base:\r\n" );
			TheDebug.AppendText( "  " + key_g_coi + "\r\n" );
			TheDebug.AppendText( "  " + key_i_coi + "\r\n" );
			TheDebug.AppendText( "  " + key_g_tr + "\r\n" );
			TheDebug.AppendText( "  " + key_i_tr + "\r\n" );
			TheDebug.AppendText( "  " + key_adb + "\r\n" );
			TheDebug.AppendText( "  " + key_wp + "\r\n" );
			TheDebug.AppendText( "  " + key_percent + "\r\n" );
			TheDebug.AppendText( "  " + key_lita + "\r\n" );
			TheDebug.AppendText( "  " + key_s_rate + "\r\n" );
			TheDebug.AppendText( "  " + key_s_step + "\r\n" );
			TheDebug.AppendText( "  " + key_map_coi + "\r\n" );
			TheDebug.AppendText( "  " + key_map_adb + "\r\n" );
			TheDebug.AppendText( "  " + key_map_wp + "\r\n" );
			TheDebug.AppendText( "  " + key_map_tr + "\r\n" );
			TheDebug.AppendText( "\r\n" );

			ResLoad Reader = new ResLoad();
			// Rates must be loaded before any action runs, because every action reaches
			// CalcMinimum or CalcLoopYear, and both read TheRate.
			TheRate.MarkupIn( Reader.LoadString( RPath + "DRASALOR_UL.NETRes|" + Profile.GetString( "FileRate" ) + ".xml" ), "Rate" );

			GRate = Profile.GetDecimal( "InterestRate(Guaranteed).Rate" );
			IRate = Profile.GetDecimal( "InterestRate(Illustrated).Rate" );
			LRate = Profile.GetDecimal( "InterestRate(Loan).Rate" );

			// Outputs written before the switch go out for every action; each case then adds its
			// own results.
			DataOut.Reset();

			DataOut["Version"] = VNum;
			if( DebugFile.Length > 0 ) DataOut["Debug"] = DebugFile;

			DataOut["AgeStart"] = AgeStart;
			DataOut["AgeStop"] = AgeStop;

			DataOut["IRate"] = IRate;
			DataOut["GRate"] = GRate;

			switch( Action.Trim().ToUpper() )
			{
				#region FindAmount
				case "FINDAMOUNT":
				{
					int type = DataIn.GetInt32( "FindType" );
					if( type < 0 || type > 0 ) throw new Exception( "Invalid \"FindType\"" );

					// Binary search between 0 and 2^30
					int count = 30;
					// delta starts at 2^30/100 = 10,737,418.24. It is halved before each move, so
					// after 30 halvings the last step is 0.01 and the face amount is solved to the
					// cent.
					decimal delta = (decimal) Math.Pow( 2.0, count ) / 100.0M;

					decimal amount = 0.0M;

					for( int i = 0; i < count; i++ )
					{
						// Each pass tries the current amount as the first-year face and recomputes
						// MAP and MMP for it.
						DBA[AgeStart] = amount;
						switch( type )
						{
							case 0:
								CalcMinimum( Profile );
								break;
						}

						int dir = 0;
						// With no first-year modal premium, the one-time money (Exchange plus
						// Premium) is compared with the annual minimum MAP. Otherwise the modal
						// premium is compared with MMP. A positive sign means the face can still
						// go up.
						if( MP[AgeStart] == 0.0M )
						{
							decimal base_prem;
							base_prem = Exchange + Premium;
							dir = Math.Sign( base_prem - MAP );
						}
						else
						{
							decimal modal;
							modal = MP[AgeStart];
							dir = Math.Sign( modal - MMP );
						}
						
						// Stops on an exact match. It also stops when even a face of 0 needs more
						// than the given premium, and in that case 0 is returned.
						if( dir == 0 || ( i == 0 && dir == -1 ) ) 
							break;

						delta *= 0.5M;
						amount += delta * dir;
					}

					DataOut["DBA"] = amount;
					break;
				}
				#endregion

				#region Find
				case "FIND":
				{
					// Guideline limits are computed over the full projection and applied to the
					// premium schedule before AgeStop is shortened below.
					CalcGuideline( Profile );
					ComplyGuide( Comply7Pay );               

					int f_type = DataIn.GetInt32( "FindType" );
					if( f_type < 0 || f_type > 2 ) 
						throw new Exception( "Invalid \"FindType\"" );

					int f_basis = DataIn.GetInt32( "FindBasis" );
					if( f_basis < 0 || f_basis > 1 )
						throw new Exception( "Invalid \"FindBasis\"" );

					int t_age = DataIn.GetInt32( "TargAge" );
					// A negative TargAge counts policy years: -n means the end of policy year n.
					// For example, with AgeStart 45, -10 gives age 45 + 10 - 1 = 54.
					if( t_age < 0 ) t_age = AgeStart + t_age * -1 - 1;
					if( t_age < AgeStart || t_age >= AgeStop )
						throw new Exception( "\"TargAge\" must be from " + AgeStart + " to " + ( AgeStop - 1 ) );
					
					decimal t_amount = DataIn.GetDecimal( "TargAmount" );
					if( t_amount < 0.0M )
						throw new Exception( "Invalid \"TargAmount\"" );

					// Shortens the projection to end at the target age, so the search and the
					// output loops below stop there.
					AgeStop = t_age + 1;
					SearchRoutine( Profile, f_type, f_basis, t_age, t_amount, true, Comply7Pay );
					switch( f_type )
					{
						case 0:
							DataOut["Premium"] = Math.Round( Premium, 2 );
							break;

						case 1:
							for( int year = AgeStart; year < AgeStop; year++ )
								DataOut["MP", year] = Math.Round( MP[year], 2 );
							break;

						case 2:
							for( int year = AgeStart; year < AgeStop; year++ )
								DataOut["MW", year] = Math.Round( MW[year], 2 );
							break;
					}

					DataOut["IsMEC"] = IsMEC;
					break;
				}
				#endregion

				#region Values
				case "VALUES":
				{
					CalcGuideline( Profile );
					ComplyGuide( Comply7Pay );

					// Runs the three bases in this order. Only the Illustrated pass resets and
					// fills the premium, withdrawal, loan and total arrays and has_income, so
					// those outputs always come from the Illustrated basis.
					CalcLoopYear( Profile, "Illustrated" );
					CalcLoopYear( Profile, "Midpoint" );
					CalcLoopYear( Profile, "Guaranteed" );

					DataOut["ILapse"] = ILapse;
					DataOut["MLapse"] = MLapse;
					DataOut["GLapse"] = GLapse;

					for( int year = AgeStart; year < AgeStop; year++ )
					{
						DataOut["MP", year] = Math.Round( MP[year], 2 );
						DataOut["AP", year] = Math.Round( AP[year], 2 );
						DataOut["AW", year] = Math.Round( AW[year], 2 );
						DataOut["AL", year] = Math.Round( AL[year], 2 );
						DataOut["TP", year] = Math.Round( TP[year], 2 );
						DataOut["TW", year] = Math.Round( TW[year], 2 );
						DataOut["TL", year] = Math.Round( TL[year], 2 );
						DataOut["IAV", year] = Math.Round( IAV[year], 2 );
						DataOut["ISV", year] = Math.Round( ISV[year], 2 );
						DataOut["IDB", year] = Math.Round( IDB[year], 2 );
						DataOut["MAV", year] = Math.Round( MAV[year], 2 );
						DataOut["MSV", year] = Math.Round( MSV[year], 2 );
						DataOut["MDB", year] = Math.Round( MDB[year], 2 );
						DataOut["GAV", year] = Math.Round( GAV[year], 2 );
						DataOut["GSV", year] = Math.Round( GSV[year], 2 );
						DataOut["GDB", year] = Math.Round( GDB[year], 2 );
					}

					DataOut["IsMEC"] = IsMEC;

					string graph = string.Empty;
					graph += "AccountValue";
					graph += ",DeathBenefit";
					graph += ",TotalPaid";
					// TotalIncome is offered only when the Illustrated pass found a withdrawal or
					// loan in at least one year.
					if( has_income ) graph += ",TotalIncome";
					DataOut["GraphList"] = graph;
					break;
				}
				#endregion

				#region Guidelines
				case "GUIDELINES":
				{
					CalcGuideline( Profile );

					for( int year = AgeStart; year < AgeStop; year++ )
					{
						DataOut["GSP", year] = GSP[year];
						DataOut["GLP", year] = GLP[year];
						DataOut["PAY", year] = PAY[year];
					}

					// CalcMinimum has to run before CalcTarget, because CalcTarget uses MAP and
					// MMP as a floor.
					CalcMinimum( Profile );
					DataOut["MAP"] = MAP;
					DataOut["MMP"] = MMP;

					CalcTarget( Profile );
					DataOut["TAP"] = TAP;
					DataOut["TMP"] = TMP;

					break;
				}
				#endregion

				default:
					throw new Exception( "Unknown action \"" + Action + "\"" );
			}

			TheDebug.EndOfData();
		}

		/// <summary>
		/// Walks the premium schedule year by year and caps it so that the money paid to date stays
		/// within the larger of the single guideline premium and the sum of level guideline
		/// premiums to date, less Exchange. It also raises the first-year lump sum so it covers
		/// MAP. Over the first seven years it compares the money paid to date with the sum of PAY.
		/// When c_7_pay is set it caps premiums to that sum; otherwise it only sets IsMEC. It
		/// rewrites MP, Premium and Exchange in place.
		/// </summary>
		private void ComplyGuide( bool c_7_pay )
		{
			IsMEC = false;
			decimal sum = 0.0M;
			decimal target_prem = 0.0M;
			decimal running_prem = 0.0M;
			for( int year = AgeStart; year < AgeStop; year++ )
			{
				int i_year = year - AgeStart + 1;
				decimal max_gsp = 0.0M;
				max_gsp += GSP[year];

				target_prem += GLP[year];
				// Reduces Exchange itself to the single guideline premium when it is larger. The
				// change stays in the field for the later projections.
				if( i_year == 1 && Exchange > max_gsp ) Exchange = max_gsp;
				// diff is the most new money allowed through this year. For example, GSP 50,000,
				// two years of GLP 4,000 each (8,000) and Exchange 10,000 give 50,000 - 10,000 =
				// 40,000.
				decimal diff = Math.Max( max_gsp, target_prem ) - Exchange;

				if( i_year <= 7 ) running_prem += PAY[year];

				decimal modal = MP[year] * Frequency[ModePrem];

				if( i_year == 1 )
				{
					decimal map_diff = MAP - Exchange;
					// First the lump sum is raised so that lump plus the first year's modal
					// premiums at least covers MAP not met by Exchange. The guideline cap below
					// can then lower it again.
					if( Premium + modal < map_diff ) Premium = map_diff - modal;
					if( Premium + modal > diff )
						if( modal > diff )
						{
							modal = diff;
							Premium = 0.0M;
						}
						else Premium = diff - modal;

					// running_prem is the sum of PAY up to this year. It is checked only while
					// i_year is 7 or less: always in the first year, and through the i_year test
					// in later years.
					if( Premium + modal > running_prem )
						if( c_7_pay )
							if( modal > running_prem )
							{
								modal = running_prem;
								Premium = 0.0M;
							}
							else Premium = running_prem - modal;
						else IsMEC = true;

					sum += Premium;
				}
				else
				{
					// In later years only the modal premium is cut, to the room left under diff
					// after the money paid so far. It goes to zero when that room is already used
					// up.
					if( modal + sum > diff )
						if( sum > diff ) modal = 0.0M;
						else modal = diff - sum;

					if( i_year <= 7 && modal + sum > running_prem )
						if( c_7_pay )
							if( sum > running_prem ) modal = 0.0M;
							else modal = running_prem - sum;
						else IsMEC = true;
				}

				sum += modal;
				// Converts the annual amount back to a per-payment amount. Subtracting 0.0005
				// first makes a half-cent round down, so 100.015 becomes 100.0145 and rounds to
				// 100.01, while banker's rounding alone would give 100.02.
				MP[year] = Math.Round( modal / Frequency[ModePrem] - 0.0005M, 2 );
			}
		}

		/// <summary>
		/// Solves by bisection for the amount that makes the surrender value at t_age equal
		/// t_amount, on the guaranteed basis (f_basis 0) or the illustrated basis (f_basis 1). Type
		/// 0 solves for the first-year lump sum. Type 1 solves for every MP entry that was
		/// negative. Type 2 solves for every MW entry that was negative. Each pass reruns a full
		/// CalcLoopYear. After it returns, MP, MW or Premium still hold the last value tried, and
		/// callers read that value.
		/// </summary>
		private void SearchRoutine( ProdProfile p, int f_type, int f_basis, int t_age, decimal t_amount, bool c_guide, bool c_7_pay )
		{
			// Binary search between 0 and ( 2^30 - 1 )
			int year;
			int count = 30;
			// Uses the same step plan as FINDAMOUNT: 10,737,418.24 halved 30 times down to a last
			// step of 0.01.
			decimal delta = (decimal) Math.Pow( 2.0, count ) / 100.0M;

			// The saved copies keep the caller's negative markers, so each pass can find which
			// entries to replace even after the previous pass overwrote them.
			decimal[] backup_mp = new decimal[100];
			decimal[] backup_mw = new decimal[100];

			MP.CopyTo( backup_mp, 0 );
			MW.CopyTo( backup_mw, 0 );

			decimal amount = 0.0M;

			for( int pass = 0; pass < count; pass++ )
			{
				switch( f_type )
				{
					case 0:
						// ComplyGuide caps MP in place, so each pass starts again from the saved
						// schedule.
						backup_mp.CopyTo( MP, 0 );
						Premium = amount;
						if( c_guide ) ComplyGuide( c_7_pay );
						break;

					case 1:
						// Only entries that were negative in the saved schedule take the trial
						// amount; fixed entries keep their saved values.
						for( year = AgeStart; year < AgeStop; year++ )
							if( backup_mp[year] < 0 ) MP[year] = amount;
							else MP[year] = backup_mp[year];
						if( c_guide ) ComplyGuide( c_7_pay );
						break;

					case 2:
						for( year = AgeStart; year < AgeStop; year++ )
							if( backup_mw[year] < 0 ) MW[year] = amount;
							else MW[year] = backup_mw[year];
						break;
				}

				int dir = 0;
				if( f_basis == 0 )
				{
					CalcLoopYear( p, "Guaranteed" );
					// If the policy lapses at or before the target age, the amount is too small,
					// so the search moves up.
					if( GLapse > t_age ) dir = Math.Sign( t_amount - GSV[t_age] );
					else dir = 1;
				}
				else
				{
					CalcLoopYear( p, "Illustrated" );
					if( ILapse > t_age ) dir = Math.Sign( t_amount - ISV[t_age] );
					else dir = 1;
				}

				if( dir == 0 ) break;
				// A larger withdrawal lowers the surrender value, so the direction is reversed to
				// move the withdrawal the right way.
				if( f_type == 2 ) dir *= -1;
				// If the first trial, amount 0, already gives more than the target, the search
				// stops at 0.
				if( pass == 0 && dir == -1 ) break;
				delta *= 0.5M;
				// Moves the amount by the halved step in the chosen direction. The amount after
				// the last move is never evaluated, so callers read the value of the last pass
				// that was run.
				amount += delta * dir;
			}
		}

		/// <summary>
		/// Computes three guideline amounts with guaranteed-basis searches aimed at a surrender
		/// value equal to the final-age face amount. ModePrem is forced to 0 so that each amount is
		/// an annual premium. Then it restores every field it changed.
		/// </summary>
		private void CalcGuideline( ProdProfile p )
		{
			// Save
			decimal backup_rate = GRate;
			int backup_mode = ModePrem;
			decimal backup_1035 = Exchange;
			decimal backup_lump = Premium;

			decimal[] backup_mp = new decimal[100];
			decimal[] backup_mw = new decimal[100];
			decimal[] backup_ml = new decimal[100];

			MP.CopyTo( backup_mp, 0 );
			MW.CopyTo( backup_mw, 0 );
			ML.CopyTo( backup_ml, 0 );

			// Guideline Single Premium
			GRate = Math.Max( 6.0M, backup_rate );
			ModePrem = 0;
			Exchange = 0.0M;
			Premium = 0.0M;

			for( int year = AgeStart; year < AgeStop; year++ )
			{
				MP[year] = 0.0M;
				MW[year] = 0.0M;
				ML[year] = 0.0M;
			}
			// With every scheduled flow at zero, a search of type 0 finds the single lump sum
			// needed.
			SearchRoutine( p, 0, 0, AgeStop - 1, DBA[AgeStop - 1], false, false );
			decimal gsp = Math.Round( Premium, 2 );

			for( int year = AgeStart; year < AgeStop; year++ ) GSP[year] = gsp;

			// Level Guideline Premium
			GRate = Math.Max( 4.0M, backup_rate );
			ModePrem = 0;
			Exchange = 0.0M;
			Premium = 0.0M;

			for( int year = AgeStart; year < AgeStop; year++ )
			{
				// A marker of -1 at every age makes the type 1 search solve for one level annual
				// premium paid every year.
				MP[year] = -1.0M;
				MW[year] = 0.0M;
				ML[year] = 0.0M;
			}
			SearchRoutine( p, 1, 0, AgeStop - 1, DBA[AgeStop - 1], false, false );
			// The solved amount is left in every marked entry, so the entry at AgeStart gives the
			// level premium.
			decimal glp = Math.Round( MP[AgeStart], 2 );

			for( int year = AgeStart; year < AgeStop; year++ ) GLP[year] = glp;

			// Seven Pay Premium
			GRate = Math.Max( 4.0M, backup_rate );
			ModePrem = 0;
			Exchange = backup_1035;
			Premium = 0.0M;

			for( int year = AgeStart; year < AgeStop; year++ )
			{
				// Only the first seven years carry the marker. Exchange is restored for this step,
				// so the seven-pay premium is solved on top of any exchanged funds.
				if( year - AgeStart < 7 ) MP[year] = -1.0M;
				else MP[year] = 0.0M;
				MW[year] = 0.0M;
				ML[year] = 0.0M;
			}
			SearchRoutine( p, 1, 0, AgeStop - 1, DBA[AgeStop - 1], false, false );
			decimal pay = Math.Round( MP[AgeStart], 2 );

			for( int year = AgeStart; year < AgeStop; year++ )
				if( year - AgeStart < 7 ) PAY[year] = pay;
				else PAY[year] = 0.0M;

			// Restore
			GRate = backup_rate;
			ModePrem = backup_mode;
			Exchange = backup_1035;
			Premium = backup_lump;
			backup_mp.CopyTo( MP, 0 );
			backup_mw.CopyTo( MW, 0 );
			backup_ml.CopyTo( ML, 0 );
		}

		/// <summary>
		/// Solves for the level premium that keeps a guaranteed surrender value of 1.0 at the last
		/// age, with no exchange or lump sum. Both results are floored at the minimum premiums, so
		/// CalcMinimum must already have run.
		/// </summary>
		private void CalcTarget( ProdProfile p )
		{
			// Save
			decimal backup_1035  = Exchange;
			decimal backup_lump = Premium;

			decimal[] backup_mp = new decimal[100];
			decimal[] backup_mw = new decimal[100];
			decimal[] backup_ml = new decimal[100];

			MP.CopyTo( backup_mp, 0 );
			MW.CopyTo( backup_mw, 0 );
			ML.CopyTo( backup_ml, 0 );

			// Calculate Target Premium
			Exchange = 0.0M;
			Premium = 0.0M;

			for( int year = AgeStart; year < AgeStop; year++ )
			{
				MP[year] = -1.0M;
				MW[year] = 0.0M;
				ML[year] = 0.0M;
			}
			// ModePrem is left as the user chose, so the solved MP is a per-payment amount in that
			// mode, and TAP annualises it.
			SearchRoutine( p, 1, 0, AgeStop - 1, 1.0M, false, false );
			TMP = Math.Round( MP[AgeStart], 2 );
			TAP = TMP * Frequency[ModePrem];
			// When the target falls below the minimum, both the annual and the modal targets are
			// replaced by MAP and MMP together, so the pair stays consistent.
			if( TAP < MAP )
			{
				TAP = MAP;
				TMP = MMP;
			}

			// Restore
			Exchange = backup_1035;
			Premium = backup_lump;
			backup_mp.CopyTo( MP, 0 );
			backup_mw.CopyTo( MW, 0 );
			backup_ml.CopyTo( ML, 0 );
		}

		/// <summary>
		/// Adds up an annual minimum premium from first-age rates per 1,000 of each coverage, plus
		/// the policy fee and the rider charges. MMP is then derived from it for the premium mode.
		/// DBA[AgeStart] is read as it stands, which lets FINDAMOUNT try different faces through
		/// it.
		/// </summary>
		private void CalcMinimum( ProdProfile p )
		{
			MAP = 0.0M;
			MMP = 0.0M;

			decimal amount = DBA[AgeStart];
			decimal discount = VolumeDiscount( p, "Illustrated", amount );
			// The monthly fee is annualised, and a GH policy drops it entirely.
			decimal fee_policy = p.GetDecimal( "Fee(Illustrated).Month" ) * 12.0M;
			if( GH ) fee_policy = 0.0M;

			if( ProdIndex == "UL100R" )
			{
				decimal base_coi = TheRate.GetRate( key_i_coi, AgeStart );
				decimal base_percent = TheRate.GetRate( key_percent, AgeStart );
				// For UL100R the per-1,000 rate is the larger of two multiples of the illustrated
				// COI, rounded to the cent. For example, COI 2.00 with percent 0.10 gives
				// max(3.80, 2.588) = 3.80, which for a 100,000 face is 380 plus 715 plus the fee.
				MAP += Math.Round( Math.Max( 1.9M * base_coi, ( 1.0M + base_percent ) * base_coi / 0.85M ), 2 ) * amount / 1000.0M + 715.0M + fee_policy;
				MAP += base_coi * amount / 1000.0M * TableCOI;
			}
			else
			{
				decimal base_coi = TheRate.GetRate( key_map_coi, AgeStart );
				MAP += fee_policy;
				// Other products scale the first-year COI charge by the volume factor and add the
				// table-rating part separately. For example, rate 2.00 per 1,000 on 100,000 with
				// factor 0.95 gives 190.
				MAP += base_coi * amount / 1000.0M * discount;
				MAP += base_coi * amount / 1000.0M * TableMAP;
			}
			// The flat extra is counted only when it runs for at least one year.
			if( Flat && FlatYears > 0 ) MAP += amount / 1000.0M * FlatAmount;

			if( ADB )
			{
				decimal benefit = ADBAmount;
				MAP += TheRate.GetRate( key_map_adb, AgeStart ) * benefit / 1000.0M * ( 1.0M + ExtraFactor[ADBExtra] );
			}

			if( WP )
			{
				decimal benefit = amount;
				MAP += TheRate.GetRate( key_map_wp, AgeStart ) * benefit / 1000.0M * ( 1.0M + ExtraFactor[WPExtra] );
			}

			if( CR ) MAP += CRUnits * UnitPremium;
			if( TR )
			{
				decimal benefit = TRAmount;
				decimal base_coi = TheRate.GetRate( key_map_tr, AgeStart );
				MAP += base_coi * benefit / 1000.0M;
				MAP += base_coi * benefit / 1000.0M * TableCOI;

				if( Flat && FlatYears > 0 ) MAP += benefit / 1000.0M * FlatAmount;
			}

			if( AIR )
			{
				for( int i = 0; i < AIRList.Count; i++ )
				{
					AIRItem air = (AIRItem) AIRList[i];

					decimal a_amount = air.DBA[air.AgeStart];
					decimal a_discount = VolumeDiscount( p, "Illustrated", a_amount );

					// Each rider insured's rate is doubled before use in this sum.
					decimal base_coi = TheRate.GetRate( air.key_map_coi, air.AgeStart ) * 2.0M;
					if( ProdIndex == "UL100R" ) MAP += base_coi * a_amount / 1000.0M;
					else MAP += base_coi * a_amount / 1000.0M * a_discount;
					MAP += base_coi * a_amount / 1000.0M * air.TableCOI;

					if( air.Flat && air.FlatYears > 0 ) MAP += a_amount / 1000.0M * air.FlatAmount;

					if( air.ADB )
					{
						decimal benefit = air.ADBAmount;
						MAP += TheRate.GetRate( air.key_map_adb, air.AgeStart ) * benefit / 1000.0M * ( 1.0M + ExtraFactor[air.ADBExtra] );
					}
				}
			}

			MAP = Math.Round( MAP, 2 );
			// Adding 0.0005 before rounding makes a half-cent round up. For example, 83.345
			// becomes 83.3455 and rounds to 83.35, while banker's rounding alone would give 83.34.
			MMP = Math.Round( MAP / Frequency[ModePrem] + 0.0005M, 2 );
		}
		
		/// <summary>
		/// Projects one basis ("Illustrated", "Midpoint" or "Guaranteed") from AgeStart through
		/// AgeStop - 1. It builds the year's fees, rates, face and rider charges in a Numbers
		/// object, and CalcLoopMonth applies them month by month. It stores year-end values in that
		/// basis's arrays and stops early once the policy shuts down. The age it stopped at becomes
		/// the lapse value for that basis.
		/// </summary>
		private void CalcLoopYear( ProdProfile p, string v )
		{
			TheDebug.AppendText( v + " Values\r\n" + new string( '-', v.Length ) + "-------\r\n\r\n" );

			int year;

			switch( v )
			{
				case "Illustrated":
					for( year = AgeStart; year < AgeStop; year++ )
					{
						AP[year] = 0.0M;
						AW[year] = 0.0M;
						AL[year] = 0.0M;

						TP[year] = 0.0M;
						TW[year] = 0.0M;
						TL[year] = 0.0M;

						IAV[year] = 0.0M;
						ISV[year] = 0.0M;
						IDB[year] = 0.0M;
					}
					has_income = false;
					break;

				case "Midpoint":
					for( year = AgeStart; year < AgeStop; year++ )
					{
						MAV[year] = 0.0M;
						MSV[year] = 0.0M;
						MDB[year] = 0.0M;
					}
					break;

				case "Guaranteed":
					for( year = AgeStart; year < AgeStop; year++ )
					{
						GAV[year] = 0.0M;
						GSV[year] = 0.0M;
						GDB[year] = 0.0M;
					}
					break;
			}

			// A fresh Numbers for each call, so the three bases and each search pass start from
			// zero account value and zero loans.
			Numbers n = new Numbers();

			// Each mode fee is looked up by its own mode.
			n.fee_prem = p.GetDecimal( "FeeMode(Premium)." + IndexMode[ModePrem] );
			n.fee_with = p.GetDecimal( "FeeMode(Withdrawal)." + IndexMode[ModeWith] );
			n.fee_loan = p.GetDecimal( "FeeMode(Loan)." + IndexMode[ModeLoan] );

			// Surrender Cost

			n.s_mode = p.GetInt32( "SurrMode().Mode" );

			switch( n.s_mode )
			{
				case 0:
				{
					// Mode 0 builds a surrender charge schedule by age. The first-age rate is
					// applied per 1,000 of face and scaled by the illustrated volume factor.
					decimal base_s_cost = Math.Round( TheRate.GetRate( key_s_rate, AgeStart ) * DBA[AgeStart] / 1000.0M * VolumeDiscount( p, "Illustrated", DBA[AgeStart] ), 2 );
					decimal percent = 1.0M;
					for( int i = 0; i < 100; i++ )
					{
						// Each step lowers the percentage before it is used, so step[0] already
						// reduces the first year. A negative step ends the schedule, and ages past
						// it keep a zero charge. For example, base 1,000 with steps of 10 gives
						// 900, then 800, and so on.
						decimal step = TheRate.GetRate( key_s_step, i );
						if( step < 0.0M ) break;
						percent -= step * 0.01M;
						n.s_cost[AgeStart + i] = Math.Round( base_s_cost * percent, 2 );
					}
					break;
				}

				default:
					break;
			}

			// Rates

			n.r_g = (decimal) (double) Math.Pow( 1.0 + (double) GRate * 0.01, 1.0 / 12.0 ) - 1.0M;

			// Annual percentage rates become monthly rates as (1 + r/100)^(1/12) - 1, worked out
			// in double. For example, 4 gives about 0.0032737.
			switch( v )
			{
				case "Illustrated":
					double r_i_new;
					
					r_i_new = (double) IRate;
					n.r_i = (decimal) (double) Math.Pow( 1.0 + r_i_new * 0.01, 1.0 / 12.0 ) - 1.0M;
					
					// The MAB rate and then the bonus rate are added one after another, so the
					// tier rate includes both.
					if( MAB ) r_i_new += (double) MABRate;
					n.r_i_mab = (decimal) (double) Math.Pow( 1.0 + r_i_new * 0.01, 1.0 / 12.0 ) - 1.0M;

					if( BA ) r_i_new += (double) BARate;
					n.r_i_mab_tier = (decimal) (double) Math.Pow( 1.0 + r_i_new * 0.01, 1.0 / 12.0 ) - 1.0M;
					break;

				case "Midpoint":
					double r_m_mid;

					// The midpoint rate is the average of the illustrated and guaranteed rates.
					// The MAB and bonus additions are halved to match.
					r_m_mid = (double) ( IRate + GRate ) / 2.0;
					n.r_i = (decimal) (double) Math.Pow( 1.0 + r_m_mid * 0.01, 1.0 / 12.0 ) - 1.0M;
					
					if( MAB ) r_m_mid += (double) MABRate / 2.0;
					n.r_i_mab = (decimal) (double) Math.Pow( 1.0 + r_m_mid * 0.01, 1.0 / 12.0 ) - 1.0M;

					if( BA ) r_m_mid += (double) BARate / 2.0;
					n.r_i_mab_tier = (decimal) (double) Math.Pow( 1.0 + r_m_mid * 0.01, 1.0 / 12.0 ) - 1.0M;
					break;

				case "Guaranteed":
					n.r_i = n.r_g;
					n.r_i_mab = n.r_g;
					n.r_i_mab_tier = n.r_g;
					break;
			}

			// Loan balances grow at the loan rate on every basis.
			n.r_loan = (decimal) (double) Math.Pow( 1.0 + (double) LRate * 0.01, 1.0 / 12.0 ) - 1.0M;

			// Monthly loop

			for( year = AgeStart; year < AgeStop; year++ )
			{
				int yearNum = year - AgeStart + 1;

				// Clears the previous year's monthly flows before this year's fees, withdrawals,
				// loans and premiums are set.
				n.ResetYear();

				string X = v;
				// The first policy year always uses illustrated fees and COI rates, whatever the
				// basis.
				if( yearNum == 1 ) X = "Illustrated";

				switch( X )
				{
					case "Illustrated":
						n.fee_policy = p.GetDecimal( "Fee(Illustrated).Policy" );
						n.fee_year = p.GetDecimal( "Fee(Illustrated).Year" );
						n.fee_month = p.GetDecimal( "Fee(Illustrated).Month" );
						if( GH ) n.fee_month = 0.0M;
						break;

					case "Midpoint":
						decimal mid_fee_policy = p.GetDecimal( "Fee(Illustrated).Policy" );
						decimal mid_fee_year = p.GetDecimal( "Fee(Illustrated).Year" );
						decimal mid_fee_month = p.GetDecimal( "Fee(Illustrated).Month" );
						if( GH ) mid_fee_month = 0.0M;
						
						decimal alt_fee_policy = p.GetDecimal( "Fee(Guaranteed).Policy" );
						decimal alt_fee_year = p.GetDecimal( "Fee(Guaranteed).Year" );
						decimal alt_fee_month = p.GetDecimal( "Fee(Guaranteed).Month" );
						
						n.fee_policy = ( mid_fee_policy + alt_fee_policy ) / 2.0M;
						n.fee_year = ( mid_fee_year + alt_fee_year ) / 2.0M;
						n.fee_month = ( mid_fee_month + alt_fee_month ) / 2.0M;
						break;

					case "Guaranteed":
						n.fee_policy = p.GetDecimal( "Fee(Guaranteed).Policy" );
						n.fee_year = p.GetDecimal( "Fee(Guaranteed).Year" );
						n.fee_month = p.GetDecimal( "Fee(Guaranteed).Month" );
						break;
				}

				if( yearNum == 1 )
				{
					// The exchange and the policy fee hit the account value only in year 1, before
					// month 0. The lump sum goes in with month 0's premium further down.
					n.a_1035 = Exchange;
					n.a_lump = Premium;
					n.AV += n.a_1035;
					n.AV -= n.fee_policy;
				}

				// rise is the face increase that triggers an expense charge this year. In year 1
				// it is nonzero only for UL100R, where the whole initial face counts.
				decimal rise = 0.0M;
				if( yearNum == 1 )
				{
					n.DBA = DBA[year];
					n.DBO = DBO[year];

					if( ProdIndex == "UL100R" ) rise = n.DBA;
				}
				else if( DBA[year] != DBA[year - 1] )
				{
					rise = DBA[year] - DBA[year - 1];
					n.DBA = DBA[year];

					// When the face and the option both change, rise is adjusted by the account
					// value: up when moving to option 2 and down when moving to option 1.
					if( DBO[year] != DBO[year - 1] )
					{
						if( DBO[year] == 2 ) rise += n.AV;
						else rise -= n.AV;

						n.DBO = DBO[year];
					}
				}
				else if( DBO[year] != DBO[year - 1] )
				{
					// An option change with no face change keeps the total benefit level. Moving
					// to option 2 subtracts AV from the specified amount, because option 2 adds AV
					// back on top.
					if( DBO[year] == 2 ) n.DBA -= n.AV;
					else n.DBA += n.AV;

					n.DBO = DBO[year];
				}
				rise = Math.Max( 0.0M, rise );
	
				n.Lita = TheRate.GetRate( key_lita, year );
				n.DBV = VolumeDiscount( p , v, n.DBA );

				// Withdrawals and loans are limited to account value less the loan balance and
				// this age's surrender charge, and never below zero.
				decimal with_avail = n.AV - n.loan_bal - n.s_cost[year];
				with_avail = Math.Max( 0.0M, with_avail );

				decimal with = MW[year];
				if( with > 0.0M )
				{
					decimal with_avail_c = 1.0M * with_avail;

					if( with > with_avail_c ) with = with_avail_c;

					// Under option 1 a withdrawal lowers the specified amount for the rest of the
					// projection, because n.DBA carries into later years.
					if( n.DBO == 1 ) n.DBA -= with;

					// Withdrawals are taken in month 0 together with their fee. For NY the fee is
					// capped at 5% of the withdrawal, so 100 withdrawn with a fee of 25 costs 100
					// + 5.
					if( StateCode == "NY" ) n.m_with[0] = with + Math.Min( n.fee_with, 0.05M * with );
					else n.m_with[0] = with + n.fee_with;
					n.a_with = with;
				}

				decimal loan = ML[year];
				if( loan > 0.0M )
				{
					// A loan can use only what the withdrawal left available.
					decimal loan_avail_c = 1.0M * with_avail - with;

					if( loan > loan_avail_c ) loan = loan_avail_c;
					n.m_loan[0] = loan + n.fee_loan;
					n.a_loan = loan;
				}

				switch( X )
				{
					case "Illustrated":
						n.COI = TheRate.GetRate( key_i_coi, year );
						break;

					case "Midpoint":
						decimal coi_new, coi_old;
						
						coi_new = TheRate.GetRate( key_i_coi, year );
						coi_old = TheRate.GetRate( key_g_coi, year );
						n.COI = ( coi_new + coi_old ) / 2.0M;
						break;

					case "Guaranteed":
						n.COI = TheRate.GetRate( key_g_coi, year );
						break;
				}
		
				// COE, COR and flat are set again each year, and every month of the year uses the
				// same monthly values.
				n.flat = 0.0M;
				if( Flat && yearNum <= FlatYears ) n.flat = FlatAmount;

				n.COE = 0.0M;
				if( rise > 0.0M )
				{
					decimal e_factor = p.GetDecimal( "Expense().Factor" );
					// The expense charge is the COI on the increase, per 1,000, times the profile
					// factor, spread over 12 months. For example, COI 2.00 on a 50,000 rise gives
					// 100; with factor 1.5 that is 150, and 150/12 = 12.50 per month.
					n.COE = Math.Round( Math.Round( n.COI * rise / 1000.0M, 2 ) * e_factor / 12, 2 );

					if( ProdIndex == "UL100R" && yearNum == 1 ) 
						n.COE = Math.Round( ( TheRate.GetRate( key_percent, year ) * n.COI * rise / 1000.0M + 600.0M ) / 12, 2 );
				}

				n.COR = 0.0M;
				// Rider charges stop once the insured's age reaches each rider's expiry age. The
				// term rider instead runs for TRYears policy years.
				if( ADB && year < ADBExpire )
				{
					decimal adb_base = Math.Round( TheRate.GetRate( key_adb, year ) * ADBAmount / 1000.0M, 2 );
					n.COR += Math.Round( ( adb_base + Math.Round( adb_base * ExtraFactor[ADBExtra], 2 ) ) / 12, 2 );
				}
				if( CR && year < CRExpire )
				{
					decimal cr_monthly = Math.Round( CRUnits * UnitPremium, 2 );
					n.COR += Math.Round( cr_monthly / 12, 2 );
				}

				if( TR )
				{
					if( yearNum <= TRYears )
					{
						decimal base_coi = 0.0M;
						switch( X )
						{
							case "Illustrated":
								base_coi = TheRate.GetRate( key_i_tr, year );
								break;

							case "Midpoint":
								decimal coi_new, coi_old;
								coi_new = TheRate.GetRate( key_i_tr, year );
								coi_old = TheRate.GetRate( key_g_tr, year );
								base_coi = ( coi_new + coi_old ) / 2.0M;
								break;

							case "Guaranteed":
								base_coi = TheRate.GetRate( key_g_tr, year );
								break;
						}

						decimal t_base = Math.Round( base_coi * TRAmount / 1000.0M, 2 );
						n.COR += Math.Round( ( t_base + Math.Round( t_base * TableCOI, 2 ) ) / 12, 2 );
						n.COR += Math.Round( Math.Round( n.flat * TRAmount / 1000.0M, 2 ) / 12, 2 );
					}
				}

				if( AIR )
				{
					if( year < AIRExpire )
					{
						for( int i = 0; i < AIRList.Count; i++ )
						{
							AIRItem air = (AIRItem) AIRList[i];
							// Each rider insured ages along their own timeline. The same policy
							// year maps to AgeStart plus yearNum - 1 on that rider, and the
							// rider's charges stop at its own AgeStop.
							int airYear = air.AgeStart + yearNum - 1;
							if( airYear >= air.AgeStop ) continue;

							decimal a_amount = air.DBA[airYear];
							decimal a_discount = VolumeDiscount( p, v, a_amount );
							decimal a_coi = 0.0M;
							switch( X )
							{
								case "Illustrated":
									a_coi = TheRate.GetRate( air.key_i_coi, airYear );
									break;

								case "Midpoint":
									decimal t_new, t_old;
									t_new = TheRate.GetRate( air.key_i_coi, airYear );
									t_old = TheRate.GetRate( air.key_g_coi, airYear );
									a_coi = ( t_new + t_old ) / 2.0M;
									break;

								case "Guaranteed":
									a_coi = TheRate.GetRate( air.key_g_coi, airYear );
									break;
							}

							decimal a_flat = 0.0M;
							if( air.Flat && yearNum <= air.FlatYears ) a_flat = air.FlatAmount;

							decimal a_base = Math.Round( a_coi * a_amount / 1000.0M, 2 );
							decimal coi = Math.Round( ( Math.Round( a_base * a_discount, 2 ) + Math.Round( a_base * air.TableCOI, 2 ) ) / 12, 2 );
							coi += Math.Round( Math.Round( a_flat * a_amount / 1000.0M, 2 ) / 12, 2 );

							decimal a_rise = 0.0M;
							// A rider's first-year expense charge applies only for UL100R. In
							// later years, any increase in that rider's face counts.
							if( year == AgeStart )
							{
								if( ProdIndex == "UL100R" ) a_rise = a_amount;
							}
							else if( air.DBA[airYear] != air.DBA[airYear - 1] ) 
								a_rise = air.DBA[airYear] - air.DBA[airYear - 1];
							a_rise = Math.Max( 0.0M, a_rise );

							if( a_rise > 0.0M )
							{
								decimal a_efact = p.GetDecimal( "AIR().Expense().Factor" );
								coi += Math.Round( Math.Round( a_coi * a_rise / 1000.0M, 2 ) * a_efact / 12, 2 );
							}

							if( air.ADB && airYear < air.ADBExpire )
							{
								decimal a_adb_base = Math.Round( TheRate.GetRate( air.key_adb, airYear ) * air.ADBAmount / 1000.0M, 2 );
								coi += Math.Round( ( a_adb_base + Math.Round( a_adb_base * ExtraFactor[air.ADBExtra], 2 ) ) / 12, 2 );
							}

							n.COR += coi;
						}
					}
				}

				// Spreads the year's modal premium, less the modal fee, over its payment months.
				// The lump sum is then added to month 0 and to the annual total.
				n.a_prem = ModalPremium( ModePrem, MP[year], n.fee_prem, n.m_prem );
				n.a_prem += n.a_lump;
				n.m_prem[0] += n.a_lump;

				CalcLoopMonth( v, yearNum, year, n );

				// From year 2 on, a zero surrender value ends the projection. In years 2 and 3 the
				// account value must also be zero. Year 1 never shuts down here.
				bool shutdown = false;
				if( n.SV == 0.0M && yearNum > 1 )
				{
					// Require 3 years of 12 months = $0.00
					if( yearNum < 4 )
					{
						if( n.AV == 0.0M ) shutdown = true;
					}
					else shutdown = true;
				}

				n.t_prem += n.a_prem;
				n.t_with += n.a_with;
				n.t_loan += n.a_loan;

				// The reported death benefit is the month-end DB, plus AV under option 2, plus the
				// term rider amount while it runs. A shut-down year reports zero.
				decimal b = 0.0M;
				if( shutdown )
				{
					n.AV = 0.0M;
					n.SV = 0.0M;
					n.DB = 0.0M;
				}
				else
				{
					b += n.DB;
					if( n.DBO == 2 ) b += n.AV;
					if( TR ) if( yearNum <= TRYears ) b += TRAmount;
				}

				switch( v )
				{
					case "Illustrated":
						AP[year] = n.a_prem;
						AW[year] = n.a_with;
						AL[year] = n.a_loan;
						TP[year] = n.t_prem;
						TW[year] = n.t_with;
						TL[year] = n.t_loan;
						IAV[year] = n.AV;
						ISV[year] = n.SV;
						IDB[year] = b;
						if( n.a_with > 0.0M || n.a_loan > 0.0M ) has_income = true;
						break;

					case "Midpoint":
						MAV[year] = n.AV;
						MSV[year] = n.SV;
						MDB[year] = b;
						break;

					case "Guaranteed":
						GAV[year] = n.AV;
						GSV[year] = n.SV;
						GDB[year] = b;
						break;
				}

				// Stopping here leaves year at the shutdown age, and that age becomes the lapse
				// value. Ages after it keep the zeros set at the start.
				if( shutdown ) break;
			}

			switch( v )
			{
				case "Illustrated":
					ILapse = year;
					break;
				
				case "Midpoint":
					MLapse = year;
					break;

				case "Guaranteed":
					GLapse = year;
					break;
			}
		}

		/// <summary>
		/// Applies the twelve months of one policy year to n. Each month it adds the premium, sets
		/// the death benefit with the corridor factor, charges cost of insurance on the net amount
		/// at risk along with fees and rider charges, credits interest, then takes the withdrawal,
		/// grows the loan and sets the surrender value. y is the policy year and j the attained
		/// age.
		/// </summary>
		private void CalcLoopMonth( string v, int y, int j, Numbers n )
		{
			TheDebug.AppendText( " Age  Year   Month     Premium  Withdrawal        Loan   Mortality           NAR    Volume       COW       COI       COR       COE  Interest            DB            AV   Surrender            SV\r\n" );
			for( int i = 0; i < 12; i++ )
			{

				decimal NET_pay_load;
				// In surrender mode 1, during the first 20 years, year 1's expense charges build
				// up load_bal, which earns the MAB-adjusted rate each month. From year 5 a share
				// is paid back into AV at the start of each year, and year 20 pays back the rest.
				if( n.s_mode == 1 && y <= 20 )
				{
					if( i == 0 )
					{
						NET_pay_load = 0.0M;
						// The share released is 1/(30 - 2(y - 5)) of the balance: 1/30 in year 5,
						// 1/20 in year 10 and 1/2 in year 19. For CA this is halved on the
						// Midpoint basis and not paid at all on the Guaranteed basis.
						if( y == 20 ) NET_pay_load = n.load_bal;
						else if( y >= 5 ) NET_pay_load = Math.Round( n.load_bal * ( 1.0M / ( 30.0M - 2.0M * ( y - 5.0M ) ) ), 2 );

						decimal modifier = 1.0M;
						switch( v )
						{
							case "Midpoint":
								if( StateCode == "CA" ) modifier /= 2.0M;
								break;
							case "Guaranteed":
								if( StateCode == "CA" ) modifier = 0.0M;
								break;
						}
						NET_pay_load *= modifier;
						n.AV += NET_pay_load;
						n.load_bal -= NET_pay_load;
					}

					// Each month of year 1 adds that month's expense charge to the balance.
					if( y == 1 ) n.load_bal += n.COE;

					n.load_bal = Math.Round( n.load_bal * ( 1.0M + n.r_i_mab ), 2 );
				}

				// Premium goes in before the charges, so the death benefit and the amount at risk
				// this month include it.
				n.AV += n.m_prem[i];

				decimal TEST_unit = n.AV * n.Lita;

				// The death benefit is at least the account value times the corridor rate for this
				// age. Under option 2 the corridor test is reduced by AV, because AV is added back
				// on top.
				switch( n.DBO )
				{
					case 1:
						n.DB = Math.Max( n.DBA, TEST_unit );
						break;

					case 2:
						n.DB = Math.Max( n.DBA, TEST_unit - n.AV );
						break;
				}

				switch( n.DBO )
				{
					case 1:
						TEST_unit = n.DB;
						break;

					case 2:
						TEST_unit = n.DB + n.AV;
						break;
				}

				// The amount at risk is the total benefit discounted one month at the guaranteed
				// rate, less AV, and never below zero. For example, a benefit of 100,327.37 at r_g
				// 0.0032737 gives 100,000 - AV.
				decimal NAR_unit = Math.Round( TEST_unit / ( 1.0M + n.r_g ), 2 ) - n.AV;
				NAR_unit = Math.Max( 0.0M, NAR_unit );

				decimal COI_unit = Math.Round( n.COI * NAR_unit / 1000.0M, 2 );
				// The COI on the amount at risk is scaled by the volume factor, and the
				// table-rating extra is added separately. Each part is rounded to the cent before
				// the monthly division.
				decimal COI_monthly = Math.Round( ( Math.Round( COI_unit * n.DBV, 2 ) + Math.Round( COI_unit * TableCOI, 2 ) ) / 12, 2 );
				COI_monthly += Math.Round( Math.Round( n.flat * NAR_unit / 1000.0M, 2 ) / 12, 2 );

				decimal WP_premium = 0.0M;
				if( WP && j < WPExpire )
				{
					// The waiver charge is its rate applied to the month's other deductions,
					// divided by 10 and then by 12, with the extra-rating part rounded separately.
					decimal WP_base = Math.Round( TheRate.GetRate( key_wp, j ) * ( n.fee_month + n.COR + n.COE + COI_monthly ) / 10.0M, 2 );
					WP_premium += Math.Round( ( WP_base + Math.Round( WP_base * ExtraFactor[WPExtra], 2 ) ) / 12, 2 );
				}

				n.AV -= n.fee_month;
				n.AV -= n.COR + n.COE + COI_monthly + WP_premium;
				// Deductions may take AV down to zero but never below it.
				n.AV = Math.Max( 0.0M, n.AV );

				decimal b;

				decimal bb;
				bb = 0.0M;

				b = n.loan_bal;
				// The loaned part of the account earns the guaranteed rate, and the rest earns the
				// MAB-adjusted rate. For example, with AV 60,000, a loan of 10,000 and a bonus
				// threshold of 25,000, 25,000 earns r_i_mab and 25,000 earns the tier rate.
				bb += n.r_g * b;

				b = n.AV - n.loan_bal;
				if( BA && b > BAAmount )
				{
					bb += n.r_i_mab * BAAmount;
					bb += n.r_i_mab_tier * ( b - BAAmount );
				}
				else
					bb += n.r_i_mab * b;
				n.AV += Math.Round( bb, 2 );

				n.AV -= n.m_with[i];
				n.AV = Math.Max( 0.0M, n.AV );

				// The loan taken this month joins the balance, and the whole balance then grows by
				// one month of loan interest.
				n.loan_bal = ( n.loan_bal + n.m_loan[i] ) * ( 1.0M + n.r_loan );
				n.SV = n.AV - n.loan_bal - n.s_cost[j];
				n.SV = Math.Max( 0.0M, n.SV );

				// Once AV reaches zero, the rest of the year is skipped and this month's debug row
				// is not written; CalcLoopYear then decides whether the policy shuts down.
				if( n.AV == 0.0M ) break;

				TheDebug.AppendNumber( 4, j );
				TheDebug.AppendNumber( 6, y ); 
				TheDebug.AppendNumber( 8, i );
				TheDebug.AppendNumber( 12, n.m_prem[i], 2 );
				TheDebug.AppendNumber( 12, n.m_with[i], 2 );
				TheDebug.AppendNumber( 12, n.m_loan[i], 2 );
				TheDebug.AppendNumber( 12, n.COI, 2 );
				TheDebug.AppendNumber( 14, NAR_unit, 2 );
				TheDebug.AppendNumber( 10, n.DBV, 6 );
				TheDebug.AppendNumber( 10, WP_premium, 2 );
				TheDebug.AppendNumber( 10, COI_monthly, 2 );
				TheDebug.AppendNumber( 10, n.COR, 2 );
				TheDebug.AppendNumber( 10, n.COE, 2 );
				TheDebug.AppendNumber( 10, bb, 2 );
				TheDebug.AppendNumber( 14, n.DB, 2 );
				TheDebug.AppendNumber( 14, n.AV, 2 );
				TheDebug.AppendNumber( 12, n.s_cost[j], 2 );
				TheDebug.AppendNumber( 14, n.SV, 2 );
				TheDebug.AppendText( "\r\n" );

			}
			TheDebug.AppendText( "\r\n" );
		}

		/// <summary>
		/// Turns a Class value into the suffix used in rate keys. Any value other than 0, 1 or 2
		/// gives an empty string.
		/// </summary>
		private string KeyClass( int c )
		{
			string s = string.Empty;

			switch( c )
			{
				case 0:
					s = "S";
					break;

				case 1:
					s = "NS";
					break;

				case 2:
					s = "H";
					break;
			}
			return s;
		}

		/// <summary>
		/// For MT every insured uses the "U" rate tables whatever the sex value; elsewhere 0 and 1
		/// map to "M" and "F".
		/// </summary>
		private string KeySex( int s )
		{
			string t = string.Empty;

			if( StateCode == "MT" ) t = "U";
			else
				switch( s )
				{
					case 0:
						t = "M";
						break;

					case 1:
						t = "F";
						break;
				}
			return t;
		}

		/// <summary>
		/// Sets the COI and minimum-premium multipliers for a table letter. For "None" or an
		/// unlisted letter it writes nothing, and the targets keep their earlier values.
		/// </summary>
		private void TableRating( string t, ref decimal t_coi, ref decimal t_map )
		{
			switch( t )
			{
				case "A":
					t_coi = 0.35M;
					t_map = 0.29M;
					break;

				case "B":
					t_coi = 0.50M;
					t_map = 0.41M;
					break;

				case "C":
					t_coi = 0.65M;
					t_map = 0.52M;
					break;

				case "D":
					t_coi = 0.80M;
					t_map = 0.63M;
					break;

				case "E":
					t_coi = 1.00M;
					t_map = 0.78M;
					break;

				case "F":
					t_coi = 1.20M;
					t_map = 0.93M;
					break;

				case "H":
					t_coi = 1.60M;
					t_map = 1.22M;
					break;
				
				case "J":
					t_coi = 2.00M;
					t_map = 1.51M;
					break;
		
				case "L":
					t_coi = 2.40M;
					t_map = 1.79M;
					break;

				case "P":
					t_coi = 3.20M;
					t_map = 2.33M;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Returns a blended charge factor for a face amount across the profile's Volume(1),
		/// Volume(2) and later bands. Each band's slice is weighted by 1 minus its rate: the full
		/// rate for Illustrated, half the rate for Midpoint, and no reduction for Guaranteed. The
		/// weighted total is then divided by the amount. With no bands, or a zero total, the factor
		/// is 1.
		/// </summary>
		private decimal VolumeDiscount( ProdProfile p, string v, decimal amount )
		{
			decimal lump = 0.0M;
			for( int i = 1; ; i++ )
			{
				string index = "Volume(" + i + ").";
				if( !p.Exists( index + "Root" ) ) break;
				decimal from = p.GetDecimal( index + "AmountFrom" );
				decimal to = p.GetDecimal( index + "AmountTo" );
				decimal rate = p.GetDecimal( index + "Rate" );
				decimal discount = 1.0M;
				switch( v )
				{
					case "Illustrated":
						discount = 1.0M - rate / 100.0M;
						break;
					
					case "Midpoint":
						discount = 1.0M - ( rate / 100.0M / 2.0M );
						break;

					case "Guaranteed":
						break;
				}
				// Bands are read in order until one holds the amount. For example, with 0-100,000
				// at 0% and 100,000-250,000 at 10%, an amount of 200,000 on Illustrated gives
				// 100,000 + 90,000 = 190,000, a factor of 0.95.
				if( amount <= to )
				{
					lump += ( ( amount - from ) * discount );
					break;
				}
				else lump += ( ( to - from ) * discount );
			}

			decimal positive = 1.0M;
			// The weighted total is rounded to a whole amount before the division.
			if( lump != 0.0M ) positive = ( Math.Round( lump ) / amount );
			return positive;
		}
		

		/// <summary>
		/// Places the per-payment premium into the payment months of the mode. Annual pays in month
		/// 0, semiannual in months 0 and 6, quarterly in months 0, 3, 6 and 9, and every other mode
		/// in all 12 months. The fee is taken off every payment except month 0's.
		/// </summary>
		private decimal ModalPremium( int mode, decimal amount, decimal fee, decimal[] m_prem )
		{
			switch( mode )
			{
				case 0:
					m_prem[0] = amount;
					break;

				case 1:
					m_prem[0] = amount;
					m_prem[6] = amount - fee;
					break;

				case 2:
					m_prem[0] = amount;
					m_prem[3] = amount - fee;
					m_prem[6] = amount - fee;
					m_prem[9] = amount - fee;
					break;

				default:
					m_prem[0] = amount;
					m_prem[1] = amount - fee;
					m_prem[2] = amount - fee;
					m_prem[3] = amount - fee;
					m_prem[4] = amount - fee;
					m_prem[5] = amount - fee;
					m_prem[6] = amount - fee;
					m_prem[7] = amount - fee;
					m_prem[8] = amount - fee;
					m_prem[9] = amount - fee;
					m_prem[10] = amount - fee;
					m_prem[11] = amount - fee;
					break;
			}
			
			// Returns the gross annual premium, such as 100 x 12 = 1,200 for monthly, without
			// taking off the fees deducted above.
			return amount * Frequency[mode];
		}

		/// <summary>
		/// Mode 0 gives age at last birthday. Mode 1 moves the age to the nearer birthday by
		/// comparing months six apart. Any other mode returns the plain difference of calendar
		/// years.
		/// </summary>
		private int CalculateAge( System.DateTime dob, System.DateTime dop, int mode )
		{
			int age = dop.Year - dob.Year;

			switch( mode )
			{
				case 0: // los
					if( dop.Month < dob.Month || ( dop.Month == dob.Month && dop.Day < dob.Day ) ) age = age - 1;
					break;

				case 1: // alb
					// For example, born 20 March 1980 with a date of 1 October 2020 gives 40, and
					// month 10 > 3 + 6 makes it 41. Born 20 October 1980 with a date of 1 March
					// 2020 gives 40, and 3 + 6 < 10 makes it 39.
					if( dop.Month + 6 < dob.Month || ( dop.Month + 6 == dob.Month && dop.Day < dob.Day ) ) age = age - 1;
					if( dop.Month > dob.Month + 6 || ( dop.Month == dob.Month + 6 && dop.Day >= dob.Day ) ) age = age + 1;
					break;
			}

			return age;
		}

	}
}
