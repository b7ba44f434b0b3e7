// Stand-in for the product web service (the Manager SOAP operation "Service"), for Service mode.
// It answers on 127.0.0.1 at the port given on its command line, checks each request's key, and
// does the real work by running its own copy of the installed modules (ULCalc, ULGraph, ULPrint)
// through the library's loaders with its own copy of the product profile. An update is an
// archive of its copy of the product's data files.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Library;

namespace Service
{
  public class Service
  {
    private const string Soap = "http://www.telnovio.net/Service/";
    private static string Dir;
    private static Hashtable Keys = new Hashtable();

    public static void Main(string[] args)
    {
      Dir = AppDomain.CurrentDomain.BaseDirectory;
      Keys["SSL"] = "SSL";
      HttpListener Listener = new HttpListener();
      Listener.Prefixes.Add("http://127.0.0.1:" + ((args.Length > 0) ? args[0] : "8089") + "/");
      Listener.Start();
      Console.WriteLine("Service listening on " + Listener.Prefixes.Count.ToString() + " address, port " + ((args.Length > 0) ? args[0] : "8089"));

      while (true)
      {
        HttpListenerContext C = Listener.GetContext();
        string Result;

        try
        {
          XmlDocument Envelope = new XmlDocument();
          Envelope.Load(C.Request.InputStream);
          Result = Answer(Envelope.GetElementsByTagName("Data", Soap)[0].InnerText, Envelope.GetElementsByTagName("Key", Soap)[0].InnerText);
        }
        catch (Exception e)
        {
          Result = "<Data><Error Data=\"" + SecurityElement.Escape(e.Message) + "\" /></Data>";
        }

        byte[] Body = new UTF8Encoding(false).GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><ServiceResponse xmlns=\"" + Soap + "\"><ServiceResult>" + SecurityElement.Escape(Result) + "</ServiceResult></ServiceResponse></soap:Body></soap:Envelope>");
        C.Response.KeepAlive = false;
        C.Response.ContentType = "text/xml; charset=utf-8";
        C.Response.ContentLength64 = Body.Length;
        C.Response.OutputStream.Write(Body, 0, Body.Length);
        C.Response.Close();
        Console.WriteLine(DateTime.Now.ToString("T") + " " + (Result.StartsWith("<Data><Error") ? Result : "OK"));
      }
    }

    private static string Answer(string Data, string Key)
    {
      XmlDocument D = new XmlDocument();
      D.LoadXml(Data);
      XmlElement Root = D["Data"];
      string Gate = Root["Gate"].GetAttribute("Data");

      if (!Keys.ContainsKey(Gate) || (Key != Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(new UTF8Encoding().GetBytes(Data + (string)Keys[Gate])))))
      {
        throw new Exception("Invalid key");
      }

      string Command = Root["Service"].GetAttribute("Data") + "/" + Root["Command"].GetAttribute("Data");
      XmlElement P = Root["Parameter"];
      string Product = (P["Product"] == null) ? string.Empty : P["Product"].GetAttribute("Data");

      if (Command == "Update/Archive")
      {
        string Temp = Path.GetTempFileName();
        ResFile R = new ResFile();
        R.Make(Temp);
        R.Insert(Temp, new string[] { Dir + "DRASALOR.NETRes", Dir + "DRASALOR_UL.NETRes" }, ResCompress.None);
        return File(Temp);
      }

      byte[] Text = new ResLoad().LoadByte(Dir + "DRASALOR.NETRes|_DRASALOR.xml");

      if (Command == "Product/Profile")
      {
        return "<Data><File>" + Convert.ToBase64String(Text) + "</File></Data>";
      }

      ProdProfile Profile = new ProdProfile();
      Profile.MarkupIn(new UTF8Encoding().GetString(Text), "Profile");

      foreach (string R in Profile.ListRecord(string.Empty))
      {
        Profile.Root = R;

        if (string.Compare(Profile.GetString("Index"), Product, true) == 0)
        {
          break;
        }

        Profile.Root = string.Empty;
      }

      if (Profile.Root.Length == 0)
      {
        throw new Exception("Unknown product \"" + Product + "\"");
      }

      Packet Person = Read(Data, "Personal"), In = Read(Data, "In"), Out = Read(Data, "Out"), Option = Read(Data, "Option");
      string Name = Path.GetTempFileName();

      switch (Command)
      {
        case "Product/ObjectCalc" :
          ProdCalcLoad.Invoke(Dir, Profile.GetString("ObjCalc"), Profile, Person, In, Out, P["Action"].GetAttribute("Data"));
          return "<Data><Out>" + Out.MarkupOut(false) + "</Out></Data>";
        case "Product/ObjectGraph" :
          Graph G = new Graph();
          ProdGraphLoad.Invoke(Dir, Profile.GetString("ObjGraph"), Profile, Person, In, Out, Option, G);
          G.FileOut(Name);
          return File(Name);
        case "Product/ObjectPrint" :
          Canvas C = new Canvas();
          C.ImageType = P["Format"].GetAttribute("Data");
          ProdPrintLoad.Invoke(Dir, Profile.GetString("ObjPrint"), Profile, Person, In, Out, Option, C);
          C.FileOut(Name);
          return File(Name);
      }

      throw new Exception("Unknown command \"" + Command + "\"");
    }

    private static Packet Read(string Data, string Root)
    {
      Packet P = new Packet();
      P.MarkupIn(Data, Root);
      return P;
    }

    private static string File(string Name)
    {
      string Result = "<Data><File>" + Convert.ToBase64String(System.IO.File.ReadAllBytes(Name)) + "</File></Data>";
      System.IO.File.Delete(Name);
      return Result;
    }
  }
}
