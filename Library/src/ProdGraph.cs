/*
 * Base type for graph producers; DoGraph is empty by default and is overridden to build TheGraph
 * from the profile and packets.
 */
using Library;

namespace Library
{
	public abstract class ProdGraph
	{
		public		string			VNum ;
		public		string			Comment ;
		public		string			RPath ;
		
		/*
		++
			Function: ProdGraph
		--
		*/
		public ProdGraph ()
		{
			// Fields start empty, never null.
			VNum = string.Empty ;
			Comment = string.Empty ;
			RPath = string.Empty ;
		}
		
		/*
		++
			Function: DoGraph
		--
		*/
		public virtual void DoGraph ( ProdProfile Profile , Packet DataPerson , Packet DataIn , Packet DataOut , Packet DataOption , Graph TheGraph )
		{
		}
	}
}
