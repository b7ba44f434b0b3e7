using System.IO;
using System.Text;
using System.Globalization;

namespace Library
{
public class Debug
{
/* state of the debugging descriptor */
const int D_UNUSED = 0; /* debug descriptor not used */
const int D_INIT = 1; /* open and opened */
int state;
/* debugging output file */
FileStream f_out;

/**
 * @brief Debug constructor
 * @param name name of the debug file for dumping
 */
public Debug( string name )
{
  // An empty name disables all output; a null name throws here.
  if ( name.Length == 0 ) {
    state = D_UNUSED;
    f_out = null;
    return;
  }
  state = D_INIT;
  f_out = new FileStream( name, FileMode.Create, FileAccess.Write );
}
/**
 * @brief Debug destructor
 * @desc Perform a close if necessary on the debug file
 */
~Debug()
{
  // A finalizer may run after the FileStream has been finalized itself, so closing here is best
  // effort; EndOfData is also safe to call twice because it resets state to D_UNUSED.
  EndOfData();
}
/**
 * @brief Dump a number to the debug file
 * @param size size of the output field for the number
 * @param number value to append to the file
 */
public void AppendNumber( int size, int number )
{
  if ( state > D_UNUSED ) {
    // PadLeft never truncates: 12345 in a field of 3 stays "12345".
    Write( number.ToString().PadLeft( size, ' ' ) );
  }

}
/**
 * @brief Dump a decimal value to the debug file
 * @param size size of the output field for the number
 * @param number value to append to the file
 * @param precision number of decimal digits to output
 */
public void AppendNumber( int size, decimal number, int precision )
{
  if ( state > D_UNUSED ) {
    NumberFormatInfo format = new NumberFormatInfo();
    // With two digits, 1234.5m prints as "1,234.50" using invariant group and decimal separators.
    format.NumberDecimalDigits = precision;
    Write( number.ToString( "N", format ).PadLeft( size, ' ') );
  }
}
/**
 * @brief Dump a text string to the debug file
 * @param text the string to be dumped
 */
public void AppendText( string text )
{

  if ( state > D_UNUSED ) {
    Write( text );
  }
}
/**
 * @brief Dump the contents of a file to the debug file
 * @param name file to be dumped
 */
public void AppendFile( string name )
{

  if ( state > D_UNUSED && File.Exists( name )) {
    FileStream f_in = new FileStream( name, FileMode.Open, FileAccess.Read );
    // The cast assumes the input file is under 2 GB; a single Read may return fewer bytes than
    // asked, and the rest of buf stays zero.
    int n = (int)f_in.Length;
    byte[] buf = new byte[n];
    f_in.Read( buf, 0, n );
    f_in.Close();
    UTF8Encoding utf8 = new UTF8Encoding();
    Write( utf8.GetString( buf, 0, n ) );
  }
}
/**
 * @brief Close the debugging file descriptor
 * @desc This function closes the debugging output file.
 */
public void EndOfData()
{
  if ( state > D_UNUSED ) {
    switch ( state ) {
      case D_INIT:
        f_out.Close();
        break;
    }
    state = D_UNUSED;
    f_out = null;
  }

}
/**
 * @brief Write a string to the debug file
 * @param text string to be dumped
 */
private void Write( string text )
{

  if ( state != D_INIT ) {
    return;
  }
  // UTF8Encoding without arguments writes no byte order mark, so appended pieces concatenate
  // cleanly.
  UTF8Encoding utf8 = new UTF8Encoding();
  byte[] bytes = utf8.GetBytes( text );
  int n = bytes.Length;
  f_out.Write( bytes, 0, n );
}
}
}
