/*
 * Clears derived results through a chain of validity flags, and applies a stored font size to the
 * view. Each No* method acts only while its flag is set: it clears the flag, resets its own
 * controls, then calls the stages below it. So clearing auto amounts also clears guidelines,
 * values, summary, graph, output and preview. The font size is read from settings, clamped to 0–4,
 * and then used for the view-size menu checks and the sizer factor.
 */
using System.Drawing;
using System.Windows.Forms;
using Library;
////
namespace FormUL
{
public partial class FormUL : ProdForm
{
////
// Class
      private void NoAuto()
      {
	// Clearing the flag first makes repeat calls do nothing until the flag is set again.
	if( ValidAuto )
	{
	  ValidAuto = false;
	// Remove automatic age amounts
	  if( CheckAutoAmount.Checked )
	  {
	    decimal db_amount;
		int db_option;
	    int ix;
	    db_amount = 0;
		// Every age from AgeStart up to AgeStop − 1 gets amount zero and takes the option already
		// held at AgeStart; AgeStop itself is left unchanged.
		db_option = DBO[AgeStart];
	    for( ix = AgeStart; ix < AgeStop; ix++ )
	    {
	      DBA[ix] = db_amount;
		  DBO[ix] = db_option;
	    }
	  // Update database grid
	    ShowArrayDB();
	  }
	// Remove guidelines and values
	  NoGuideline();
	}
	return;
      }
      private void NoGuideline()
      {
	if( ValidGuideline )
	{
	  ValidGuideline = false;
	// Reset labels
	  LabelMAPValue.Text = string.Empty;
	  LabelMMPValue.Text = string.Empty;
	  LabelGSPValue.Text = string.Empty;
	  LabelGLPValue.Text = string.Empty;
	  LabelPayValue.Text = string.Empty;
	  LabelTAPValue.Text = string.Empty;
	  LabelTMPValue.Text = string.Empty;
	// Remove values
	  NoValue();
	}
	return;
      }
      private void NoValue()
      {
	if( ValidValue )
	{
	  ValidValue = false;
	// Remove summary and graph results
	  NoSummary();
	  // Clearing the built graph also clears the shown picture through NoGraphShow.
	  NoGraphMake();
	  NoOutput();
	}
	return;
      }
      private void NoSummary()
      {
	if( ValidSummary )
	{
	  ValidSummary = false;
	// Reset controls
	  GridSummary.Reset();
	  LabelSummary.Text = string.Empty;
	}
	return;
      }
      private void NoGraphMake()
      {
	if( ValidGraphMake )
	{
	  ValidGraphMake = false;
	// Reset controls
	  TheGraph.Reset();
	  LabelGraphText.Text = string.Empty;
	// Remove graph
	  NoGraphShow();
	}
	return;
      }
      private void NoGraphShow()
      {
	if( ValidGraphShow )
	{
	  ValidGraphShow = false;
	// Reset controls
	  PictureGraph.Image = null;
	}
	return;
      }
      private void NoOutput()
      {
	if( ValidOutput )
	{
	  ValidOutput = false;
      // Reset controls
	  TheCanvas.Reset( string.Empty );
	// Preview results
	  NoPreview();
	}
	return;
      }
      private void NoPreview()
      {
	if( ValidPreview )
	{
	  ValidPreview = false;
	// Reset controls
	  PreviewPrint.Reset();
	}
	return;
      }
//
      private int GetFontSize()
      {
      int ans;
        ans = Init.GetInt32( "FontSize" );
        // The stored value is clamped to 0–4, so −2 becomes 0 and 7 becomes 4.
        if( ans < 0 )
        {
          ans = 0;
        }
        if( ans > 4 )
        {
          ans = 4;
        }
        return ans;
      }
      private float GetFontFactor( int f_size )
      {
      float ans;
        // Each size step adds 10%, so size 3 gives 1.3 and size 0 gives 1.0.
        ans = 1F + ( f_size * 0.1F );
        return ans;
      }
//
      private void ResolveSizer()
      {
      int ix, iz, fs;
        fs = GetFontSize();
        iz = MainViewSize.MenuItems.Count;
        for( ix = 0; ix < iz; ix++ )
        {
          // Only the menu item whose index equals the size is checked.
          if( ix == fs )
          {
            MainViewSize.MenuItems[ix].Checked = true;
          }
          else
          {
            MainViewSize.MenuItems[ix].Checked = false;
          }
        }
      float ff = GetFontFactor( fs );
        TheSizer.Update( ff );
        TheSizer.FormMin( ff );
        return;
      }
}
}
