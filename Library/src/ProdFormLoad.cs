/*
 * Loads a form class from a DLL at run time and runs its DoForm with the caller's packets, canvas,
 * graphs, proxy settings and states. The file path is a_dir + a_name + ".DLL", and the class must
 * be named a_name.a_name and have Library.ProdForm as its direct base. Failures while loading the
 * file, finding or creating the class, or running DoForm are caught and turned into one exception
 * with a "ProdFormLoad.Invoke - " prefix. Otherwise DoForm's result is returned.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Library
{
    public class ProdFormLoad
    {
        public static DialogResult Invoke(string a_dir, string a_name, ProdFormMode the_mode, Packet data_product, Packet data_describe, Packet data_person, Packet data_in, Packet data_out, Packet data_optprint, Canvas my_canvas, System.Collections.ArrayList my_graphs, ProxyMode proxy_mode, ProxySetup proxy_setup, StateList the_states)
        {
            DialogResult the_result = DialogResult.Abort;
            string the_err = string.Empty;
            // a_dir is joined without a separator, so it must end with one: "Plug\" and "Report"
            // give "Plug\Report.DLL" and class "Report.Report".
            string the_dll = a_dir + a_name + ".DLL";
            string the_class = a_name + "." + a_name;
            try
            {
                System.Type the_type = Assembly.LoadFrom(the_dll).GetType(the_class);
                if (the_type == null)
                {
                    the_err = "Cannot find class \"" + a_name + "\" in file \"" + the_dll + "\"";
                }
                else
                {
                    // Only the immediate base type is compared by name, so a class derived from
                    // another ProdForm subclass is rejected.
                    if (the_type.BaseType.FullName == "Library.ProdForm")
                    {
                        FieldInfo  the_vnum = the_type.GetField("VNum");
                        FieldInfo  the_comment = the_type.GetField("Comment");
                        FieldInfo  the_rpath = the_type.GetField("RPath");
                        MethodInfo the_method = the_type.GetMethod("DoForm");
                        try
                        {
                            object the_product = Activator.CreateInstance(the_type);
                            // RPath receives the plug-in's folder before DoForm runs.
                            the_rpath.SetValue(the_product, a_dir);
                            try 
                            {
                                the_result = (DialogResult) the_method.Invoke(the_product, new object[] { the_mode, data_product, data_describe, data_person, data_in, data_out, data_optprint, my_canvas, my_graphs, proxy_mode, proxy_setup, the_states });
                            }
                            catch (Exception the_exception)
                            {
                                // Comment and VNum are read from the instance, so the message
                                // names the failing class's description and version.
                                the_err = "Error in class \"" + a_name + "\" (" + the_comment.GetValue(the_product).ToString() + " Version " + the_vnum.GetValue(the_product).ToString() + ") {" + the_exception.GetBaseException().Message + "}";
                            }
                            finally
                            {
                                ((ProdForm) the_product).Close();
                            }
                        }
                        catch (Exception the_exception)
                        {
                            the_err = "Cannot make class \"" + a_name + "\" {" + the_exception.GetBaseException().Message + "}";
                        }
                    }
                    else
                    {
                        the_err = "Class \"" + a_name + "\" was not derived from Library.ProdForm";
                    }
                }
            }
            catch (Exception the_exception)
            {
                the_err = "Cannot load file \"" + the_dll + "\" {" + the_exception.GetBaseException().Message + "}";
            }
            // Every failure path only records text, and the exception is raised here. Only the
            // base exception's message is carried over, not the exception itself.
            if (the_err.Length != 0)
            {
                throw new Exception("ProdFormLoad.Invoke - " + the_err);
            }
            return the_result;
        }
    }
}
