/*
 * Base class of the calculation modules that ProdLoad loads; DoCalc does nothing unless
 * overridden.
 */
using Library;

namespace Library
{
	public abstract class ProdCalc
	{
		/// <summary>
		/// ProdLoad finds these three fields by name.
		/// </summary>
		public		string			VNum ;
		public		string			Comment ;
		public		string			RPath ;
		
		/*
		++
			Function: ProdCalc
		--
		*/
		public ProdCalc ()
		{
			VNum = string.Empty ;
			Comment = string.Empty ;
			RPath = string.Empty ;
		}
		
		/*
		++
			Function: DoCalc
		--
		*/
		public virtual void DoCalc ( ProdProfile Profile , Packet DataPerson , Packet DataIn , Packet DataOut , string Action )
		{
		}
	}
}
