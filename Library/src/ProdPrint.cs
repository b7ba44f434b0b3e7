/*
 * Base class of the print modules that ProdLoad loads; DoPrint draws nothing unless overridden.
 */
using Library;

namespace Library
{
	public abstract class ProdPrint
	{
		/// <summary>
		/// ProdLoad reads VNum and Comment and sets RPath, each by name.
		/// </summary>
		public		string			VNum ;
		public		string			Comment ;
		public		string			RPath ;
		
		/*
		++
			Function: ProdPrint
		--
		*/
		public ProdPrint ()
		{
			VNum = string.Empty ;
			Comment = string.Empty ;
			RPath = string.Empty ;
		}
		
		/*
		++
			Function: DoPrint
		--
		*/
		public virtual void DoPrint ( ProdProfile Profile , Packet DataPerson , Packet DataIn , Packet DataOut , Packet DataOption , Canvas TheCanvas )
		{
		}
	}
}
