/*
 * Renders one named chart onto a supplied Graph from an output packet of per-age values. DoGraph
 * first checks the requested graph name against the packet's comma-separated GraphList and applies
 * a colour theme. It then reads the age range into fields and, for the chosen graph, adds series
 * and fills them year by year. Finally it autoscales and attaches a fixed description. The
 * constructor only records version details and the assembly's directory in inherited members.
 */
using System;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using Library;

namespace ULGraph
{
	public class ULGraph : ProdGraph
	{
		private int AgeStart;
		private int AgeStop;
		private int ILapse;

		/// <summary>
		/// Reads FileVersion and Comments from the executing assembly, and keeps the directory of
		/// its location in RPath.
		/// </summary>
		public ULGraph() : base()
		{
			FileVersionInfo FVI;
			FVI=FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			VNum=FVI.FileVersion;
			Comment=FVI.Comments;

			RPath=new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
			// Keeps everything up to and including the last backslash, so C:\App\bin\ULGraph.dll
			// becomes C:\App\bin\.
			RPath=RPath.Substring(0,RPath.LastIndexOf('\\')+1);

			VNum="1";
			return;
		}


		public override void DoGraph(ProdProfile Profile,Packet DataPerson,Packet DataIn,Packet DataOut,Packet DataOption,Graph TheGraph)
		{
			int Index;
			string GraphName;
			string GraphList;

			TheGraph.Reset();

			// Title To Right
			TheGraph.TitleX=0.5F;
			TheGraph.TitleY=0.1F;

			// Legend To Right
			TheGraph.LegendX=0.8F;
			TheGraph.LegendY=0.15F;

			// The graph name must be non-empty and must appear in GraphList. The match ignores
			// case, so "totalpaid" passes against "TotalPaid,AccountValue". An empty list or a
			// missing name throws.
			GraphName=DataOption.GetString("Graph").Trim();
			if (GraphName.Length > 0)
			{
				GraphList=DataOut.GetString("GraphList").Trim();
				if (GraphList.Length > 0)
				{
					if (Array.IndexOf(GraphList.ToUpper().Split(','),GraphName.ToUpper()) == -1)
					{
						throw(new Exception("Graph \""+GraphName+"\" not available"));
					}
				}
				else
				{
					throw(new Exception("Graph \""+GraphName+"\" not available"));
				}
			}
			else
			{
				throw(new Exception("Invalid \"Graph\""));
			}
			if (DataOption.TestValue("Layout")) TheGraph.Layout=DataOption.GetString("Layout");
			// Theme 0 sets only the base colour, and 1 also sets the mask, backdrop fade and text
			// colours. Any other value throws, wherever the default label sits in the switch.
			switch (DataOption.GetInt32("Theme"))
			{
			case 1:
				TheGraph.ColorOfMask=Color.FromArgb(255,0,255);
				TheGraph.BackdropFade(Color.White,Color.FromArgb(232,232,232));
				TheGraph.ColorOfLabel=Color.Black;
				TheGraph.ColorOfLegend=Color.Black;
				TheGraph.ColorOfTitle=Color.Black;
				TheGraph.ColorOfBase=Color.FromArgb(96,255,255);
				break;
			default:
				throw(new Exception("Invalid \"Theme\""));
			case 0:
				TheGraph.ColorOfBase=Color.FromArgb(96,255,255);
				break;
			}
			TheGraph.TitleText(new string [] {DataPerson.GetString("ClientName")},0.05F);
			
         // These fields are overwritten on every call, so nothing carries over from a previous
         // graph.
         AgeStart=DataOut.GetInt32("AgeStart");
         AgeStop=DataOut.GetInt32("AgeStop");
         ILapse=DataOut.GetInt32("ILapse");

			string Description=string.Empty;
			// A name that passed the GraphList check but matches none of these cases adds no
			// series and leaves the description empty, without throwing.
			switch (GraphName.ToUpper())
			{
				case "ACCOUNTVALUE":
					// Each series spans ages AgeStart+1 through ILapse. The loop reads packet row
					// Index and stores it at Index+1, so with AgeStart 45 and ILapse 48 the rows
					// 45, 46 and 47 land at 46, 47 and 48. If ILapse is not above AgeStart, no
					// values are set.
					TheGraph.DataAdd("Guaranteed Value",AgeStart+1,ILapse,Color.FromArgb(255,96,255),2);
					TheGraph.DataAdd("Non-Guaranteed Value",AgeStart+1,ILapse,Color.FromArgb(96,96,255),2);
					for (Index=AgeStart;Index < ILapse;Index++)
					{
						TheGraph.SetValue("Guaranteed Value",Index+1,DataOut.GetDouble("GSV",Index));
						TheGraph.SetValue("Non-Guaranteed Value",Index+1,DataOut.GetDouble("ISV",Index));
					}
					Description += "This graph depicts the difference between the guaranteed year-end surrender value and the non-guaranteed year-end surrender value.  See the attached illustration for details.";
					break;

            case "DEATHBENEFIT":
					TheGraph.DataAdd("Non-Guaranteed Value",AgeStart+1,ILapse,Color.FromArgb(96,96,255),2);
					// The last DataAdd argument here is 1, while the value series use 2.
					TheGraph.DataAdd("Non-Guaranteed Benefit",AgeStart+1,ILapse,Color.FromArgb(255,96,96),1);
					for (Index=AgeStart;Index < ILapse;Index++)
					{
						TheGraph.SetValue("Non-Guaranteed Value",Index+1,DataOut.GetDouble("ISV",Index));
						TheGraph.SetValue("Non-Guaranteed Benefit",Index+1,DataOut.GetDouble("IDB",Index));
					}
					Description += "This graph depicts the non-guaranteed year-end surrender values and death benefit shown on the attached illustration.  Guaranteed values are significantly less than shown above.  Carefully review the attached illustration for details.";
					break;

            case "TOTALPAID":
					TheGraph.DataAdd("Total Premium",AgeStart+1,ILapse,Color.FromArgb(96,255,96),2);
					TheGraph.DataAdd("Non-Guaranteed Value",AgeStart+1,ILapse,Color.FromArgb(96,96,255),2);
					TheGraph.DataAdd("Non-Guaranteed Benefit",AgeStart+1,ILapse,Color.FromArgb(255,96,96),1);
					for (Index=AgeStart;Index < ILapse;Index++)
					{
						TheGraph.SetValue("Total Premium",Index+1,DataOut.GetDouble("TP",Index));
						TheGraph.SetValue("Non-Guaranteed Value",Index+1,DataOut.GetDouble("ISV",Index));
						TheGraph.SetValue("Non-Guaranteed Benefit",Index+1,DataOut.GetDouble("IDB",Index));
					}
					Description += "This graph depicts the illustrated total premium paid to date as it relates to the non-guaranteed year-end surrender value and death benefit.  Guaranteed values are significantly less than shown above.  See the attached illustration for details.";
					break;

            case "TOTALINCOME":
					// Total Income is drawn with 3 as its last DataAdd argument, unlike the other
					// series in this graph.
					TheGraph.DataAdd("Total Income",AgeStart+1,ILapse,Color.FromArgb(255,255,96),3);
					TheGraph.DataAdd("Total Premium",AgeStart+1,ILapse,Color.FromArgb(96,255,96),2);
					TheGraph.DataAdd("Non-Guaranteed Value",AgeStart+1,ILapse,Color.FromArgb(96,96,255),2);
					for (Index=AgeStart;Index < ILapse;Index++)
					{
						// Income for a year is the sum of the TW and TL columns for that row, e.g.
						// 2000 plus 500 plots as 2500.
						TheGraph.SetValue("Total Income",Index+1,DataOut.GetDouble("TW",Index)+DataOut.GetDouble("TL",Index));
						TheGraph.SetValue("Total Premium",Index+1,DataOut.GetDouble("TP",Index));
						TheGraph.SetValue("Non-Guaranteed Value",Index+1,DataOut.GetDouble("ISV",Index));
					}
					Description += "This graph depicts the total income to date, comprised of withdrawals and loans, and the total premium to date as it relates to the non-guaranteed year-end surrender value.  Guaranteed values are significantly less than shown above.  Illustrating income can cause the policy to lapse prematurely.  It is important for you to periodically review your policy and adjust your premium payments and any planned income accordingly.  See the attached illustration for details.";
					break;
			}
			TheGraph.AutoColumn();
			TheGraph.AutoRow();

			// Set only after the switch, so the description is empty for any name no case handles.
			TheGraph.Description=Description;
		}
	}
}
