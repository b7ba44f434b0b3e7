/*
 * Builds one printed illustration for a policy by filling a resource-held RTF template and drawing
 * it onto a shared Canvas. DoPrint pulls values from the profile and the person, input, output and
 * option packets. It substitutes tokens, gathers dated change events, and appends the change,
 * summary and two ledger tables. It then renders the template and stamps headers and footers on
 * the pages in between. Temporary files for the template, logo and graphs are tracked in one list
 * and deleted at the end. CalculateAge supplies insured ages for additional riders given by date
 * of birth.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using Library;


namespace ULPrint
{
    /// <summary>
    /// ProdPrint subclass whose fields hold per-call state: names, dates and ages read at the start
    /// of DoPrint, then page counts used when the headers are placed at the end.
    /// </summary>
    public class ULPrint : ProdPrint
    {
        // Constructor

        public ULPrint()
        {
            // VNum ends as "1" once the constructor finishes, and it becomes the third part of
            // PropVersion.
            FileVersionInfo FileInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            this.VNum = FileInfo.FileVersion;
            this.Comment = FileInfo.Comments;
            // CodeBase is a URI, so it goes through Uri.LocalPath to get a file-system path. The
            // next line cuts it after the last backslash, so RPath ends with a separator; for
            // example C:\App\ULPrint.dll becomes C:\App\. Resource, graph and file-path lookups
            // all prefix RPath directly.
            this.RPath = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            this.RPath = RPath.Substring(0, RPath.LastIndexOf('\\') + 1);
            this.VNum = "1";
        }

        // Fields

        private string NameCompany;
        private string NameProduct;
        private string NameAgent;
        private string NameClient;
        private string PropDate;
        private string PropVersion;
        private string ProdIndex;
        private string StateCode;
        private string StateName;
        private int AgeStart;
        private int AgeStop;
        private int GLapse;
        private int MLapse;
        private int ILapse;
        /// <summary>
        /// PageFrom and PageTo are the first and last canvas pages this call produces. PagePre and
        /// PagePost count the leading cover and trailing graph pages that get no header or footer.
        /// </summary>
        private int PageFrom;
        private int PageTo;
        private int PagePre;
        private int PagePost;

        // Methods

        public override void DoPrint
           (ProdProfile Profile
           ,Packet DataPerson
           ,Packet DataIn
           ,Packet DataOut
           ,Packet DataOption
           ,Canvas TheCanvas)
        {
            // The lookup arrays are indexed straight from packet integers. Sex, class and mode
            // codes are 0-based, DBO is 1-based (hence the "- 1" below), and rank is the 0-based
            // AIR position, so at most nine AIR entries can be described.
            string[] arRank = new string[]{"1st", "2nd", "3rd", "4th", "5th", "6th", "7th", "8th", "9th"};
            string[] arSex = new string[]{"Male", "Female"};
            string[] arClass = new string[]{"Standard", "Non-Smoker", "Healthy American"};
            string[] arMode = new string[]{"Annual", "Semi-Annual", "Quarterly", "Monthly", "PAM", "PD", "GA"};
            string[] arDBO = new string[]{"Basic", "Deluxe"};
            string[] arWPExtra = new string[]{"100%", "200%", "300%"};

            int I;
            int J;
            int K;
            int L;
            string S;
            string T;

            ArrayList ChangeList;
            ArrayList TempList;
            ResLoad ResLoad;
            string ResName;
            Template Template;
            string FileTemp;
            decimal MABRate;
            decimal DBA;
            int DBO;
            decimal FlatAmount;
            int FlatYears;
            decimal Exchange;
            decimal Premium;
            string Table;
            decimal GRate;
            decimal IRate;
            int ADBExtra;
            int WPExtra;
            decimal UnitAmount;
            int Units;
            decimal Expire;
            int AgeNA;
            decimal TRAmount;
            decimal CRAmount;
            bool PageFlag;
            string GraphList;
            string[] GraphArray;
            Graph TheGraph;
            Packet GraphOptions;
            string GraphTemp;
            bool P_FLAG;
            bool W_FLAG;
            bool L_FLAG;
            int OffsetIAR;

            // ChangeList collects human-readable event sentences in the order they are found; it
            // becomes the CHANGE table. TempList holds every temp file path so all of them can be
            // deleted on both the normal and the empty-output exit.
            ChangeList=new ArrayList();
            TempList=new ArrayList();

            // These are reset on every call because the fields outlive a single DoPrint, and the
            // cover and graph branches below only increment them.
            this.PagePre = 0;
            this.PagePost = 0;

            // Retrieve static information from Profile -------------------------

            this.NameCompany = Profile.GetString("Company().Name");
            this.NameProduct = Profile.GetString("Name");
            this.NameAgent = DataPerson.GetString("AgentName");
            this.NameClient = DataPerson.GetString("ClientName");
            // PropDate is reused in the template token and again in every footer, so it is
            // formatted once here.
            this.PropDate = DataIn.GetDateTime("DateOfProposal").ToString("MMMM dd, yyyy");
            // The version reads input version, output version and VNum joined by dots; for example
            // "2" and "4" give "2.4.1".
            this.PropVersion = String.Concat
                 (DataIn.GetString("Version")
                 ,"."
                 ,DataOut.GetString("Version")
                 ,"."
                 ,this.VNum);
            this.ProdIndex = Profile.GetString("Index");
            // The state code is trimmed and uppercased because it is compared to "CA" for the
            // senior notice and appended to the FormNumber() key to pick the product form.
            this.StateCode = DataPerson.GetString("ClientStateCode").Trim().ToUpper();
            this.StateName = DataPerson.GetString("ClientStateName");

            // The lapse ages are the last ages before guaranteed, midpoint and illustrated values
            // run out. Later loops use them as exclusive bounds, and the ledgers use them as the
            // last row printed.
            this.AgeStart = DataOut.GetInt32("AgeStart");
            this.AgeStop = DataOut.GetInt32("AgeStop");
            this.GLapse = DataOut.GetInt32("GLapse");
            this.MLapse = DataOut.GetInt32("MLapse");
            this.ILapse = DataOut.GetInt32("ILapse");

            // ----

            ResLoad = new ResLoad();
            ResName = "DRASALOR_UL.NETRes";
            // Each extracted resource goes to a fresh temp file, which is recorded in TempList
            // immediately so it is covered by the cleanup loops.
            FileTemp=Path.GetTempFileName();
            TempList.Add(FileTemp);

            // The argument joins the resource file path and the entry name with "|"; the entry is
            // the profile's FileText with ".RTF" appended.
            ResLoad.Extract(this.RPath + ResName + "|" + Profile.GetString("FileText") + ".RTF"
                 ,FileTemp);

            Template = new Template();
            // The template must be read before any SubToken call, since every later substitution
            // works on this loaded text.
            Template.FileRead(FileTemp);

            FileTemp = Path.GetTempFileName();
            TempList.Add(FileTemp);

            ResLoad.Extract(this.RPath + ResName + "|Logo.GIF"
                ,FileTemp);

            // Backslashes are doubled because the path is placed inside RTF text, where a single
            // backslash starts a control word.
            Template.SubToken("$LogoFile", FileTemp.Replace("\\", "\\\\"));

            // ----

            Template.SubToken("$CNameFirst", DataPerson.GetString("ClientNameFirst"));
            Template.SubToken("$CNameMiddle", DataPerson.GetString("ClientNameMiddle"));
            Template.SubToken("$CNameLast", DataPerson.GetString("ClientNameLast"));
            Template.SubToken("$CName", DataPerson.GetString("ClientName"));
            Template.SubToken("$CAddress", DataPerson.GetString("ClientAddress"));
            Template.SubToken("$CCity", DataPerson.GetString("ClientCity"));
            Template.SubToken("$CStateCode", this.StateCode);
            Template.SubToken("$CStateName", this.StateName);
            Template.SubToken("$CZip", DataPerson.GetString("ClientZip"));
            Template.SubToken("$CDOB", DataPerson.GetDateTime("ClientDOB").ToString("MMMM dd, yyyy"));
            Template.SubToken("$CAge", this.AgeStart.ToString());
            Template.SubToken("$CSex", arSex[DataPerson.GetInt32("ClientSex")]);

            Template.SubToken("$ANameFirst", DataPerson.GetString("AgentNameFirst"));
            Template.SubToken("$ANameMiddle", DataPerson.GetString("AgentNameMiddle"));
            Template.SubToken("$ANameLast", DataPerson.GetString("AgentNameLast"));
            Template.SubToken("$AName", DataPerson.GetString("AgentName"));
            Template.SubToken("$AAgency", DataPerson.GetString("AgentAgency"));
            Template.SubToken("$AAddress", DataPerson.GetString("AgentAddress"));
            Template.SubToken("$ACity", DataPerson.GetString("AgentCity"));
            Template.SubToken("$AStateCode", DataPerson.GetString("AgentStateCode"));
            Template.SubToken("$AStateName", DataPerson.GetString("AgentStateName"));
            Template.SubToken("$AZip", DataPerson.GetString("AgentZip"));
            Template.SubToken("$APhone", DataPerson.GetString("AgentPhone"));
            Template.SubToken("$ALicense", DataPerson.GetString("AgentLicense"));

            // Tokens set to String.Empty, such as this company-named token, $Rated, $ADB and
            // $Change, carry no visible text. Only the fact that they were set tells the template
            // something.
            Template.SubToken("$" + Profile.GetString("Company"), String.Empty);
            Template.SubToken("$CompanyName", Profile.GetString("Company().Name"));
            Template.SubToken("$CompanyAddress", Profile.GetString("Company().Address"));
            Template.SubToken("$CompanyLocale", Profile.GetString("Company().Locale"));
            Template.SubToken("$CompanyPhone", Profile.GetString("Company().Phone"));

            Template.SubToken("$ProposalDate", this.PropDate);
            Template.SubToken("$ProposalVersion", this.PropVersion);
            Template.SubToken("$ProductName", this.NameProduct);
            Template.SubToken("$ProductForm", Profile.GetString("FormNumber()." + this.StateCode));

            // Class, sex and mode codes outside their array ranges throw IndexOutOfRangeException
            // here, before any output is produced.
            Template.SubToken("$Class", arClass[DataIn.GetInt32("Class")]);

            // An empty table string is normalised to "None" so the rating test below needs only
            // one comparison.
            Table = DataIn.GetString("Table");
            if (Table.Length == 0)
            {
                Table = "None";
            }

            FlatAmount = DataIn.GetDecimal("FlatAmount");
            FlatYears = DataIn.GetInt32("FlatYears");

            // The rated section is marked when either a table rating or a flat extra applies. A
            // flat extra counts only when both amount and years are positive; for example, amount
            // 5 with 0 years is ignored.
            if(Table != "None" || (FlatAmount > 0 && FlatYears > 0))
            {
                // Only if a table or flat extra has been declared
                Template.SubToken("$Rated", String.Empty);

                if(Table != "None")
                {
                    Template.SubToken("$Table", Table);
                }

                if(FlatAmount > 0 && FlatYears > 0)
                {
                    Template.SubToken("$Flat", String.Empty);
                    Template.SubToken("$FlatAmount", TextForm.SetDollar(FlatAmount, 2));
                    Template.SubToken("$FlatYears", TextForm.SetInteger(FlatYears));

                    // The flat extra's expiry is given as an insured age; for example, AgeStart 45
                    // with 10 years gives age 55.
                    ChangeList.Add("At Insured's age " + (AgeStart + FlatYears).ToString()
                        + " the Flat Extra wil expire");
                }
            }

            Exchange = DataIn.GetDecimal("Exchange");
            if (Exchange > 0)
            {
                Template.SubToken("$Exchange", TextForm.SetDollar(Exchange,2));
            }

            Premium = DataIn.GetDecimal("Premium");
            if (Premium > 0)
            {
                Template.SubToken("$Premium", TextForm.SetDollar(Premium, 2));
            }
            
            // ---- 

            Template.SubToken("$ModalPrem", TextForm.SetDollar(DataIn.GetDecimal("MP", AgeStart), 2));   
            Template.SubToken("$ModePrem", arMode[DataIn.GetInt32("ModePrem")]);
            Template.SubToken("$ModeWith", arMode[DataIn.GetInt32("ModeWith")]);
            Template.SubToken("$ModeLoan", arMode[DataIn.GetInt32("ModeLoan")]);

            // ----

            GRate = DataOut.GetDecimal("GRate");
            IRate = DataOut.GetDecimal("IRate");   
            
            if(Profile.Exists("BonusAmount().Root")) 
            {
                Template.SubToken("$BA", String.Empty);
                Template.SubToken("$BAAmount", TextForm.SetDollar(Profile.GetDecimal("BonusAmount().Amount"), 0));
                Template.SubToken("$BARate", TextForm.SetPercent(Profile.GetDecimal("BonusAmount().Rate"), 2));
            }

            Template.SubToken("$DBA", TextForm.SetDollar(DataIn.GetDecimal("DBA", AgeStart), 0));
            // DBO is 1-based, so 1 maps to "Basic" and 2 to "Deluxe".
            Template.SubToken("$DBO", arDBO[DataIn.GetInt32("DBO",AgeStart) - 1]);

            if(DataIn.GetBoolean("MAB")) 
            {
                Template.SubToken("$MAB", "Yes");

                MABRate = Profile.GetDecimal("MAB().Rate");
                Template.SubToken("$MABRate", TextForm.SetPercent(MABRate, 2));

                IRate += MABRate;
            }

            if(DataIn.GetBoolean("ADB")) 
            {
                Template.SubToken("$ADB", String.Empty);
                Template.SubToken("$ADBAmount", TextForm.SetDollar(DataIn.GetDecimal("ADBAmount"), 0));
                ADBExtra = DataIn.GetInt32("ADBExtra");
                // Extra rating codes index arWPExtra directly, so 1 shows "200%" and 2 shows
                // "300%". Zero means no extra, which is why index 0 is never used through this
                // branch.
                if (ADBExtra > 0)
                {
                    Template.SubToken("$ADBExtra", arWPExtra[ADBExtra]);
                }

                // Rider expiry events for ADB, WP and CR take a fixed age from the profile,
                // whereas the term rider's expiry is AgeStart plus the requested years.
                ChangeList.Add("At Insured's age " + Profile.GetInt32("ADB().Expire").ToString()
                    + " ADB will expire");
            }

            if(DataIn.GetBoolean("WP")) 
            {
                Template.SubToken("$WP", String.Empty);

                WPExtra = DataIn.GetInt32("WPExtra");
                if (WPExtra > 0)
                {
                    Template.SubToken("$WPExtra", arWPExtra[WPExtra]);
                }

                ChangeList.Add("At Insured's age " + Profile.GetInt32("WP().Expire").ToString()
                    + " WC will expire");
            }

            if(DataIn.GetBoolean("CR")) 
            {
                Template.SubToken("$CR", String.Empty);

                Units = DataIn.GetInt32("CRUnits");
                UnitAmount = Profile.GetDecimal("CR().UnitAmount");
                // The CLTR amount is the profile unit amount times the requested units; for
                // example, 5 units of 1,000 gives 5,000.
                CRAmount = UnitAmount * Units;

                Template.SubToken("$CRUnits", TextForm.SetInteger(Units));
                Template.SubToken("$CRAgeRider", TextForm.SetInteger(DataIn.GetInt32("CRAgeRider")));
                Template.SubToken("$CRAmount", TextForm.SetDollar(CRAmount, 0));
                Template.SubToken("$CRUnitAmount", TextForm.SetDollar(UnitAmount, 2));

                ChangeList.Add("At Insured's age " + Profile.GetInt32("CR().Expire").ToString()
                    + " CLTR will expire");
            }

            if(DataIn.GetBoolean("TR")) 
            {
                Template.SubToken("$TR", String.Empty);

                TRAmount = DataIn.GetDecimal("TRAmount");
                // Expire is a decimal, so ToString prints the sum as a whole number; for example,
                // 45 + 20 prints "65".
                Expire = AgeStart + DataIn.GetInt32("TRYears");

                Template.SubToken("$TRAmount", TextForm.SetDollar(TRAmount, 0));
                Template.SubToken("$TRExpire", Expire.ToString());

                ChangeList.Add("At Insured's age " + Expire.ToString()
                    + " owner requests deletion of Term Rider");
            }

            // ---- Specified Amounts ----

            DBA = DataIn.GetDecimal("DBA", AgeStart);

            // The Specified Amount and DBO scans compare each age's value to the last one seen and
            // record one event per change. They start one age after AgeStart, because the starting
            // values are already shown in $DBA and $DBO, and they stop before AgeStop.
            for(I = AgeStart + 1; I < this.AgeStop; I++)
            {
                if (DBA != DataIn.GetDecimal("DBA", I))
                {
                    DBA = DataIn.GetDecimal("DBA", I);
                    ChangeList.Add("At Insured's age " + I.ToString()
                        + " owner applies for Specified Amount change to "
                        + TextForm.SetDollar(DBA, 0));
                }
            }

            // ---- Death Benefit Options ----

            DBO = DataIn.GetInt32("DBO", AgeStart);

            for(I = AgeStart + 1; I < this.AgeStop; I++)
            {
                if (DBO != DataIn.GetInt32("DBO", I))
                {
                    DBO = DataIn.GetInt32("DBO", I);
                    ChangeList.Add("At Insured's age " + I.ToString()
                        + " owner applies for Death Benefit Option change to "
                        + TextForm.SetInteger(DBO));
                }
            }

            // ---- Modal Premiums ----

            FlatAmount = DataOut.GetDecimal("MP", AgeStart);

            for(I = AgeStart + 1; I < this.ILapse; I++)
            {
                if (FlatAmount != DataOut.GetDecimal("MP", I))
                {
                    FlatAmount = DataOut.GetDecimal("MP", I);
                    ChangeList.Add("At Insured's age " + I.ToString()
                        + " the Modal Premium changes to "
                        + TextForm.SetDollar(FlatAmount, 2));
                }
            }

            // ---- Modal Withdrawals ----

            FlatAmount = DataOut.GetDecimal("AW", AgeStart);

            for(I = AgeStart + 1; I < this.ILapse; I++)
            {
                if (FlatAmount != DataOut.GetDecimal("AW", I))
                {
                    FlatAmount = DataOut.GetDecimal("AW", I);
                    ChangeList.Add("At Insured's age " + I.ToString()
                        + " owner requests an annual Withdrawal of "
                        + TextForm.SetDollar(FlatAmount, 2));
                }
            }

            // ---- Modal Loan ----

            FlatAmount = DataOut.GetDecimal("AL", AgeStart);

            for(I = AgeStart + 1; I < this.ILapse; I++)
            {
                if (FlatAmount != DataOut.GetDecimal("AL", I))
                {
                    FlatAmount = DataOut.GetDecimal("AL", I);
                    ChangeList.Add("At Insured's age " + I.ToString()
                        + " owner requests an annual Loan of "
                        + TextForm.SetDollar(FlatAmount, 2));
                }
            }

            // ---- AIR ----

            if(DataIn.TestArray("AIR"))
            {
                J = DataIn.SizeArray("AIR");
                for(I = 0; I < J; I++)
                {
                    Packet PAIR = (Packet)DataIn["AIR", I];
                    S = "$AIR" + (I + 1).ToString();
                    Template.SubToken(S, String.Empty);
                    Template.SubToken(S + "Name", PAIR.GetString("AIRName"));

                    K = 0;

                    // A date of birth takes precedence. The age is derived with the profile's age
                    // mode at the proposal date, and AIRAge is used only when no date is given.
                    if (PAIR.TestValue("AIRDOB"))
                    {
                        K = CalculateAge
                             (PAIR.GetDateTime("AIRDOB")
                             ,DataIn.GetDateTime("DateOfProposal")
                             ,Profile.GetInt32("Age().Mode")
                             );
                    }
                    else
                    {
                        K = PAIR.GetInt32("AIRAge");
                    }

                    // The rider's expiry age is converted into the insured's age by adding the
                    // years left on the rider, then capped by the overall AIR expiry. For example,
                    // AgeStart 40, AIR age 35, rider expiry 65 and AIR expiry 95 give min(95, 40 +
                    // 30) = 70.
                    Expire = Math.Min(Profile.GetInt32("AIR().Expire"), AgeStart + (Profile.GetInt32("AIR().AgeRider().Expire") - K));
                    ChangeList.Add("At Insured's age " + Expire.ToString() + " "
                        + arRank[I] + " AIR will expire");

                    Template.SubToken(S + "Age", TextForm.SetInteger(K));
                    Template.SubToken(S + "Sex", arSex[PAIR.GetInt32("AIRSex")]);
                    Template.SubToken(S + "Class", arClass[PAIR.GetInt32("Class")]);

                    if(PAIR.GetBoolean("ADB")) 
                    {
                        Template.SubToken(S + "ADB", String.Empty);
                        Template.SubToken(S + "ADBAmount", TextForm.SetDollar(
                            PAIR.GetDecimal("ADBAmount"), 0));
                        ADBExtra = PAIR.GetInt32("ADBExtra");
                        if (ADBExtra > 0)
                        {
                            Template.SubToken(S + "ADBExtra", arWPExtra[ADBExtra]);
                        }

                        Expire = Math.Min(Profile.GetInt32("AIR().Expire"), AgeStart + (Profile.GetInt32("AIR().ADB().Expire") - K));
                        ChangeList.Add("At Insured's age " + Expire.ToString() + " "
                            + arRank[I] + " AIR ADB will expire");
                    }

                    //---- Flat Extra ----

                    Table = PAIR.GetString("Table");
                    if (Table.Length == 0)
                    {
                        Table = "None";
                    }

                    FlatAmount = PAIR.GetDecimal("FlatAmount");
                    FlatYears = PAIR.GetInt32("FlatYears");

                    if(Table != "None" || (FlatAmount > 0 && FlatYears > 0))
                    {
                        Template.SubToken(S + "Rated", String.Empty);

                        if(Table != "None")
                        {
                            Template.SubToken(S + "Table", Table);
                        }

                        if(FlatAmount > 0 && FlatYears > 0)
                        {
                            Template.SubToken(S + "Flat", String.Empty);
                            Template.SubToken(S + "FlatAmount", TextForm.SetDollar(FlatAmount, 2));
                            Template.SubToken(S + "FlatYears", TextForm.SetInteger(FlatYears));

                            // Unlike the insured's flat extra, this expiry is stated in the
                            // additional insured's own age (K plus the years), not the insured's.
                            ChangeList.Add("At " + arRank[I] + " AIR's age "
                                + (K + FlatYears).ToString() + " " + arRank[I] + " AIR Flat Extra wil expire");
                        }
                    }

                    //---- Specified Amounts ----

                    DBA = PAIR.GetDecimal("DBA", K);
                    Template.SubToken(S + "DBA", TextForm.SetDollar(DBA, 0));

                    OffsetIAR = K;
                    AgeNA = Profile.GetInt32("AIR().AgeRider().Expire");
                    for(L = OffsetIAR + 1; L < AgeNA; L++)
                    {
                        if (DBA != PAIR.GetDecimal("DBA", L))
                        {
                            DBA = PAIR.GetDecimal("DBA", L);
                            ChangeList.Add("At " + arRank[I] + " AIR's age " + L.ToString()
                                + " owner applies for Specified Amount change to "
                                + TextForm.SetDollar(DBA, 0));
                        }
                    }
                }
            }

            // ----

            Template.SubToken("$GRate", TextForm.SetPercent(GRate, 2));
            Template.SubToken("$IRate", TextForm.SetPercent(IRate, 2));
            Template.SubToken("$FeeWith", TextForm.SetDollar(Profile.GetDecimal("FeeMode(Withdrawal).Annually"), 2));
            Template.SubToken("$LoanRate", TextForm.SetPercent(Profile.GetDecimal("InterestRate(Loan).Rate"), 2));

            Template.SubToken("$FeeMonthI", TextForm.SetDollar(Profile.GetDecimal("Fee(Illustrated).Month"), 2));
            Template.SubToken("$FeeMonthG", TextForm.SetDollar(Profile.GetDecimal("Fee(Guaranteed).Month"), 2));
            
            // The senior notice applies only when both conditions hold; a 65-year-old outside CA
            // does not get it.
            if (AgeStart >= 65 && this.StateCode == "CA")
            {
                Template.SubToken("$Senior", String.Empty);
            }

            // The change count is needed before DoSub so $DepthChange can size the change section:
            // 520 plus 200 per entry, so 3 entries give 1120. The table itself is filled only
            // after DoSub.
            K = ChangeList.Count;

            if(K > 0)
            {
                Template.SubToken("$Change", String.Empty);
                Template.SubToken("$DepthChange", (520 + (200 * K)).ToString());
            }

            // A lapse token is set only when lapse occurs before AgeStop. It shows the lapse age
            // plus one, matching the ledger's "I + 1" age column; for example, GLapse 72 shows 73.
            if(this.GLapse < this.AgeStop)
            {
                Template.SubToken("$GLapse", (this.GLapse + 1).ToString());
            }

            if(this.MLapse < this.AgeStop)
            {
                Template.SubToken("$MLapse", (this.MLapse + 1).ToString());
            }

            if(this.ILapse < this.AgeStop)
            {
                Template.SubToken("$ILapse", (this.ILapse + 1).ToString());
            }

            if (DataOut.GetBoolean("IsMEC"))
            {
                Template.SubToken("$MEC", String.Empty);
            }

            // ---- Options ----

            PageFlag = false;

            // PageFlag records whether any output section is enabled. The cover page also counts
            // toward PagePre so that it is left without a header.
            if (DataOption.GetInt32("PageCover") == 1)
            {
               PageFlag = true;
               Template.SubToken("$PageCover", "");
               this.PagePre++;
            }

            if (DataOption.GetInt32("PageLedger") == 1)
            {
               PageFlag = true;
               Template.SubToken("$PageLedger", "");
            }

            // Graphs count as a page only when GraphList is not empty. One trailing page is
            // reserved through PagePost no matter how many graphs the list names.
            if (DataOption.GetInt32("PageGraph") == 1)
            {
               GraphList = DataOut.GetString("GraphList");
               if (GraphList.Length > 0)
               {
                  GraphArray = GraphList.Split(',');
                  J = GraphArray.Length;
                  for (I = 0; I < J; I++)
                  {
                     TheGraph = new Graph();
                     // Each graph gets its own option packet: the graph id, the fixed theme 1, and
                     // a layout only when the options carry one for that id. ProdGraphLoad fills
                     // TheGraph from the profile's ObjGraph setting and the same data packets.
                     GraphOptions = new Packet();
                     GraphOptions["Graph"] = GraphArray[I];
                     if (DataOption.TestValue("Layout" + GraphArray[I]))
                     {
                        GraphOptions["Layout"] = DataOption.GetString("Layout" + GraphArray[I]);
                     }
                     GraphOptions["Theme"] = 1;
                     ProdGraphLoad.Invoke(this.RPath, Profile.GetString("ObjGraph")
                        , Profile, DataPerson, DataIn, DataOut, GraphOptions, TheGraph);
                     GraphTemp = Path.GetTempFileName();
                     TempList.Add(GraphTemp);
                     // The graph is drawn at 320 by 240 and saved as a BMP to a temp file. Its
                     // path, with backslashes doubled for RTF, and its description are substituted
                     // under tokens suffixed with the graph id.
                     TheGraph.Draw(320, 240).Save(GraphTemp, System.Drawing.Imaging.ImageFormat.Bmp);

                     Template.SubToken("$GraphFile" + GraphArray[I], GraphTemp.Replace("\\", "\\\\"));
                     Template.SubToken("$GraphText" + GraphArray[I], TheGraph.Description);
                  }
                  PageFlag = true;
                  Template.SubToken("$PageGraph", "");
                  this.PagePost++;
               }
            }

            // With no cover, ledger or graph section there would be nothing to render. Temp files
            // are removed before the exception so this exit leaves none behind.
            if (!PageFlag)
            {
               foreach (string Temp in TempList) File.Delete(Temp);
               throw new Exception("Empty output (\"PageCover\", \"PageLedger\", \"PageGraph\" all off)");
            }

            // ----

            Template.SubToken("$FilePath", RPath.Replace("\\", "\\\\"));

            P_FLAG = false;
            W_FLAG = false;
            L_FLAG = false;

            // The guaranteed key flags scan ages AgeStart up to but not including GLapse. Each
            // flag is set if any year in that range has a positive premium, withdrawal or loan,
            // and the matching $GKey marker is then set.
            for (I = this.AgeStart; I < this.GLapse; I++)
            {
                if (DataOut.GetDecimal("AP", I) > 0)
                {
                    P_FLAG = true;
                }
                if (DataOut.GetDecimal("AW", I) > 0)
                {
                    W_FLAG = true;
                }
                if (DataOut.GetDecimal("AL", I) > 0)
                {
                    L_FLAG = true;
                }
            }

            if (P_FLAG)
            {
                Template.SubToken("$GKeyP", String.Empty);
            }
            if (W_FLAG)
            {
                Template.SubToken("$GKeyW", String.Empty);
            }
            if (L_FLAG)
            {
                Template.SubToken("$GKeyL", String.Empty);
            }

            P_FLAG = false;
            W_FLAG = false;
            L_FLAG = false;

            // The same scan as for the guaranteed keys, bounded by ILapse instead, sets the $IKey
            // markers for the illustrated ledger.
            for (I = this.AgeStart; I < this.ILapse; I++)
            {
                if (DataOut.GetDecimal("AP", I) > 0)
                {
                    P_FLAG = true;
                }
                if (DataOut.GetDecimal("AW", I) > 0)
                {
                    W_FLAG = true;
                }
                if (DataOut.GetDecimal("AL", I) > 0)
                {
                    L_FLAG = true;
                }
            }

            if (P_FLAG)
            {
                Template.SubToken("$IKeyP", String.Empty);
            }
            if (W_FLAG)
            {
                Template.SubToken("$IKeyW", String.Empty);
            }
            if (L_FLAG)
            {
                Template.SubToken("$IKeyL", String.Empty);
            }

            // ----

            Template.DoLogic();
            Template.DoSub();

            // ---- Substitute change list ----

            K = ChangeList.Count;

            if(K > 0)
            {
                // The table buffer is shared across CHANGE, SUMMARY, GLEDGER and ILEDGER, so each
                // table starts with TableClear. Rows are "~"-separated column strings.
                Template.TableClear();

                for(I = 0; I < K; I++)
                {
                    Template.TableEntry((string)ChangeList[I]);
                }

                Template.DoTable("CHANGE");
            }

            // ---- Substitute Summary values ----

            Template.TableClear();

            // Summary rows report values at the end of a policy year, so the index is the target
            // age minus one. For AgeStart 45, the 5-year row reads index 49. A row is skipped when
            // its target age would reach 70, because the age-70 row covers that point.
            J = AgeStart + 5;
            if(J < 70)
            {
                J--;
                S = "5~" + TextForm.SetReal(DataOut.GetDecimal("AP", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("GDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("GAV", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("MDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("MAV", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("IDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("IAV", J), 0);
                Template.TableEntry(S);
            }

            J = AgeStart + 10;
            if(J < 70)
            {
                J--;
                S = "10~" + TextForm.SetReal(DataOut.GetDecimal("AP", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("GDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("GAV", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("MDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("MAV", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("IDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("IAV", J), 0);
                Template.TableEntry(S);
            }

            J = AgeStart + 20;
            if(J < 70)
            {
                J--;
                S = "20~" + TextForm.SetReal(DataOut.GetDecimal("AP", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("GDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("GAV", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("MDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("MAV", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("IDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("IAV", J), 0);
                Template.TableEntry(S);
            }

            // The age-70 and age-95 rows use fixed indices 69 and 94 and appear only when the
            // insured starts below that age.
            J = 70;
            if(J > AgeStart)
            {
                J--;
                S = "Age 70~" + TextForm.SetReal(DataOut.GetDecimal("AP", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("GDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("GAV", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("MDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("MAV", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("IDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("IAV", J), 0);
                Template.TableEntry(S);
            }

            J = 95;
            if(J > AgeStart)
            {
                J--;
                S = "Age 95~" + TextForm.SetReal(DataOut.GetDecimal("AP", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("GDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("GAV", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("MDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("MAV", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("IDB", J), 0)
                    + "~" + TextForm.SetReal(DataOut.GetDecimal("IAV", J), 0);
                Template.TableEntry(S);
            }

            Template.DoTable("SUMMARY");

            // ---- Substitute GLedger table ----

            Template.TableClear();

            J = 0;
            for(I = AgeStart; I < AgeStop; I++)
            {
                S = String.Empty;

                S += (J + 1).ToString();
                S += "~" + (I + 1).ToString();
                S += "~" + TextForm.SetReal(DataOut.GetDecimal("AP", I) - DataOut.GetDecimal("AW", I) - DataOut.GetDecimal("AL", I), 0);

                T = String.Empty;
                if(DataOut.GetDecimal("AP", I) > 0)
                {
                    T += "P";
                }
                if(DataOut.GetDecimal("AW", I) > 0)
                {
                    T += "W";
                }
                if(DataOut.GetDecimal("AL", I) > 0)
                {
                    T += "L";
                }
                S += "~" + T;
                S += "~" + TextForm.SetReal(DataOut.GetDecimal("TP", I) - DataOut.GetDecimal("TW", I) - DataOut.GetDecimal("TL", I), 0);
                S += "~" + TextForm.SetReal(DataOut.GetDecimal("GAV", I), 0);
                S += "~" + TextForm.SetReal(DataOut.GetDecimal("GSV", I), 0);
                S += "~" + TextForm.SetReal(DataOut.GetDecimal("GDB", I), 0);

                // A blank entry is inserted before every tenth row after the first, that is before
                // policy years 11, 21 and so on, to break the ledger into ten-year blocks.
                if(J > 0 && (J % 10) == 0)
                {
                    Template.TableEntry(String.Empty);
                }

                Template.TableEntry(S);

                // The break comes after the row is added, so the lapse year is the last row
                // printed. For AgeStart 45 and GLapse 60 that gives 16 rows; without a lapse
                // before AgeStop the loop ends at AgeStop - 1.
                if(I == GLapse)
                {
                    break;
                }

                J++;
            }

            Template.DoTable("GLEDGER");

            // ---- Substitute ILedger table ----

            Template.TableClear();

            J = 0;
            // Same layout as the guaranteed ledger, with illustrated account, surrender and death
            // values, ending at ILapse.
            for (I = AgeStart; I < AgeStop; I++)
            {
                S = String.Empty;

                S += (J + 1).ToString();
                S += "~" + (I + 1).ToString();
                S += "~" + TextForm.SetReal(DataOut.GetDecimal("AP", I) - DataOut.GetDecimal("AW", I) - DataOut.GetDecimal("AL", I), 0);

                T = String.Empty;
                if (DataOut.GetDecimal("AP", I) > 0)
                {
                    T += "P";
                }
                if (DataOut.GetDecimal("AW", I) > 0)
                {
                    T += "W";
                }
                if (DataOut.GetDecimal("AL", I) > 0)
                {
                    T += "L";
                }
                S += "~" + T;
                S += "~" + TextForm.SetReal(DataOut.GetDecimal("TP", I) - DataOut.GetDecimal("TW", I) - DataOut.GetDecimal("TL", I), 0);
                S += "~" + TextForm.SetReal(DataOut.GetDecimal("IAV", I), 0);
                S += "~" + TextForm.SetReal(DataOut.GetDecimal("ISV", I), 0);
                S += "~" + TextForm.SetReal(DataOut.GetDecimal("IDB", I), 0);

                if (J > 0 && (J % 10) == 0)
                {
                    Template.TableEntry(String.Empty);
                }

                Template.TableEntry(S);

                if (I == ILapse)
                {
                    break;
                }

                J++;
            }

            Template.DoTable("ILEDGER");

            // ---- Convert to canvas ----

            this.PageFrom = TheCanvas.PageTotal;
            this.PageFrom++;
            TheCanvas.PageNumber = this.PageFrom;
            TheCanvas.MarginTop = 1440;
            TheCanvas.MarginBottom = 1440;
            TheCanvas.MarginLeft = 1440;
            TheCanvas.MarginRight = 1440;
            TheCanvas.MarginIndent = 0;
            Template.ToCanvas(TheCanvas);
            this.PageTo = TheCanvas.PageTotal;

            // Page headers and footers ----

            TheCanvas.MarginTop = 0;
            TheCanvas.MarginBottom = 0;
            TheCanvas.FontName = "Times New Roman";
            TheCanvas.FontSize = 11;
            TheCanvas.Justify = 1;
            // Headers skip the leading cover and trailing graph pages. For example, 4 existing
            // pages and 6 new ones give PageFrom 5 and PageTo 10; with a cover and graphs, J = 10
            // - 1 - (5 + 1) + 1 = 4, so pages 6 to 9 read "Page 1 of 4" through "Page 4 of 4".
            J = this.PageTo - this.PagePost - (this.PageFrom + this.PagePre) + 1;

            for (I = 0; I < J; I++)
            {
                TheCanvas.PageNumber = this.PageFrom + PagePre + I;
                TheCanvas.CursorY = 360;
                TheCanvas.NewParagraph();
                TheCanvas.FontSize = 12;
                TheCanvas.FontBold = true;
                TheCanvas.PutText(this.NameCompany);
                TheCanvas.FontBold = false;
                TheCanvas.NewParagraph();
                TheCanvas.FontSize = 12;
                TheCanvas.PutText("A " + this.NameProduct + " Illustration");
                TheCanvas.NewParagraph();
                TheCanvas.CursorY = 14400;
                TheCanvas.FontSize = 11;
                TheCanvas.NewParagraph();
                TheCanvas.FontBold = true;
                TheCanvas.PutText("Page " + (I + 1).ToString() + " of " + J.ToString());
                TheCanvas.FontBold = false;
                TheCanvas.NewParagraph();
                TheCanvas.FontItalic = true;
                TheCanvas.PutText("This illustration is not complete without all pages.");
                TheCanvas.FontItalic = false;
                TheCanvas.NewParagraph();
                TheCanvas.PutText(this.PropDate + "  Version " + this.PropVersion);
                TheCanvas.NewParagraph();
            }

            // All temporary files collected in TempList are removed once the canvas holds the
            // rendered output.
            J = TempList.Count;
            // Deletion runs only after ToCanvas, because the template refers to the logo and graph
            // files by path until it is rendered.
            for (I = 0; I < J; I++)
            {
                File.Delete((string)TempList[I]);
            }
        }

        /// <summary>
        /// Returns the age at dop from the year difference, adjusted by mode. Mode 0 is age last
        /// birthday: one is subtracted if the birthday has not yet come in dop's year. Mode 1 is
        /// nearest age. Any other mode returns the plain year difference.
        /// </summary>
        private int CalculateAge(DateTime dob, DateTime dop, int mode)
        {
            int age = dop.Year - dob.Year;

            switch (mode)
            {
            case 0:
                /* Insurance Industry Standard */
                if (dop.Month < dob.Month
                    || (dop.Month == dob.Month && dop.Day < dob.Day))
                {
                    age--;
                }
                break;

            case 1:
                /* Nearest Age */
                if (dop.Month + 6 < dob.Month
                    || (dop.Month + 6 == dob.Month && dop.Day < dob.Day))
                {
                    age--;
                }

                if (dop.Month > dob.Month + 6
                    || (dop.Month == dob.Month + 6 && dop.Day >= dob.Day))
                {
                    age++;
                }
                break;
            }

            return age;
        }
    }
}
