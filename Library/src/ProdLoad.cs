/*
 * Loads a module assembly from its file, checks the direct base of its class, creates an instance
 * through the parameterless constructor and runs one method with the given arguments. Each failure
 * only records a message in Error, and a single throw at the end reports it.
 */
using System;
using System.Reflection;
using Library;

namespace Library
{
	/// <summary>
	/// Loads a module for ProdGraphLoad, ProdCalcLoad and ProdPrintLoad: class a_name.a_name from
	/// a_dir+a_name+".DLL", derived directly from base_class; RPath is set to a_dir before the
	/// method runs. Every failure throws as loader + " - " + the reason.
	/// </summary>
	internal class ProdLoad
	{
		static internal void Invoke ( string loader , string a_dir , string a_name , string base_class , string method , object [] args )
		{
			// a_dir is joined directly, so it needs a trailing separator: a_dir "Mods\" and a_name
			// "Life" give "Mods\Life.DLL" and the class "Life.Life".
			string Error = string.Empty , dll_path = a_dir + a_name + ".DLL" , classname = a_name + "." + a_name ;
			Type ModuleClass ;
			FieldInfo finfVersion , finfComment , finfRPath ;
			MethodInfo minfMethod ;
			
            try { 
				ModuleClass = Assembly.LoadFrom ( dll_path ).GetType ( classname ) ;
				if ( ModuleClass == null ) { 
				    Error = "Cannot find class \"" + a_name + "\" in file \"" + dll_path + "\"" ;
				} else {
				    // Only the immediate base is compared, so a class that derives through an
				    // intermediate class is refused.
				    if ( ModuleClass.BaseType.FullName == base_class ) {
                        finfVersion = ModuleClass.GetField ( "VNum" ) ;
                        finfComment = ModuleClass.GetField ( "Comment" ) ;
                        finfRPath = ModuleClass.GetField ( "RPath" ) ;
                        minfMethod = ModuleClass.GetMethod ( method ) ;
                        try {
                            object o = Activator.CreateInstance ( ModuleClass ) ;
                            finfRPath.SetValue ( o , a_dir ) ;
                            try {
                                // Invoke wraps the module's exception, so GetBaseException gives
                                // the message the module threw.
                                minfMethod.Invoke ( o, args ) ;
                            } catch ( Exception exc3 ) {
                                Error = "Error in class \"" + a_name + "\" (" + 
                                    finfComment.GetValue ( o ).ToString() + " Version " + 
                                    finfVersion.GetValue ( o ).ToString() + ") {" + 
                                    exc3.GetBaseException().Message + "}" ;
                            }
                        } catch ( Exception exc ) {
                            Error = "Cannot make class \"" + a_name + "\" {" + exc.GetBaseException().Message + "}" ;
                        }
				    } else {
				        Error = "Class \"" + a_name + "\" was not derived from " + base_class ;
				    }
				}
			} catch ( Exception exc ) {
				// Besides load failures, errors from GetType and from the field and method lookups
				// end here.
				Error = "Cannot load file \"" + dll_path + "\" {" + exc.Message + "}" ;
			}
			if ( Error.Length > 0 ) {
                throw new Exception ( loader + " - " + Error ) ;
			}
		}
	}
}
