using System;

namespace Library
{
  /// <summary>
  /// One attribute: its decoded text, the type that text reads as (AutoType), and typed reads
  /// that give the type's default when the text does not convert.
  /// </summary>
  public class MyXMLAtt
  {
    public string name;
    public string data;
    public string type;

    public MyXMLAtt(string name, string data)
    {
      this.name = name;
      this.data = data;
      this.type = AutoType.Test(data);
    }

    public string GetString()
    {
      return data;
    }

    public short GetInt16()
    {
      try { return Convert.ToInt16(data); } catch (Exception) { return 0; }
    }

    public int GetInt32()
    {
      try { return Convert.ToInt32(data); } catch (Exception) { return 0; }
    }

    public long GetInt64()
    {
      try { return Convert.ToInt64(data); } catch (Exception) { return 0; }
    }

    public float GetSingle()
    {
      try { return Convert.ToSingle(data); } catch (Exception) { return 0; }
    }

    public double GetDouble()
    {
      try { return Convert.ToDouble(data); } catch (Exception) { return 0; }
    }

    public decimal GetDecimal()
    {
      try { return Convert.ToDecimal(data); } catch (Exception) { return 0; }
    }

    public bool GetBoolean()
    {
      try { return Convert.ToBoolean(data); } catch (Exception) { return false; }
    }

    public DateTime GetDateTime()
    {
      try { return Convert.ToDateTime(data); } catch (Exception) { return DateTime.MinValue; }
    }
  }
}
