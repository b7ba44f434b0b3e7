using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

// Keep track of distances from the four edges of
// an item's parent, and if the parent resizes,
// resize the item and scale those distances with it.

namespace Library
{
    public class Sizer
    {
        // The form to resize.
        private Form TheForm;

        // The original minimum size and size.
        private int XMin, YMin;
        private int XSize, YSize;

        // Form font information.
        public string FName;
        public float FSize;
        public FontStyle FStyle;

        // The current rate of growth.
        private float MyGrowRate;

        // The controls contained by the form or its children.
        private ArrayList ControlList;

        // The state of this Sizer.
        private bool MyEnable;

        //********************************************************//
        public Sizer(Form the_form)
        {
            // Record the form to resize.
            TheForm = the_form;
            // The handler is attached once here. Reset does not attach it again, so calling Reset
            // repeatedly does not stack handlers.
            TheForm.Resize += new EventHandler(Resize);

            // Record the controls contained by the form.
            ControlList = new ArrayList();

            // Initialize.
            Reset();
        }

        //********************************************************//
        // Home minimum size.
        public Size HomeMin
        {
            get { return new Size(XMin, YMin); }
        }

        //********************************************************//
        // Home size.
        public Size HomeSize
        {
            get { return new Size(XSize, YSize); }
        }

        //********************************************************//
        // Growth rate.
        public float GrowRate
        {
            get { return MyGrowRate; }
        }

        //********************************************************//
        // Return or set the control's ability to resize its items.
        public bool Enable
        {
            get { return MyEnable; }
            set
            {
                MyEnable = value;

                // Turning resizing on applies the form's current size at once. Turning it off
                // leaves controls at their last scale.
                if (MyEnable) Change();
            }
        }

        //********************************************************//
        // Initialize.
        public void Reset()
        {
            // Save the current minimum size and size.
            XMin = TheForm.MinimumSize.Width;
            YMin = TheForm.MinimumSize.Height;
            XSize = TheForm.Width;
            YSize = TheForm.Height;

            // Record the form's initial font.
            FName = TheForm.Font.Name;
            FSize = TheForm.Font.Size;
            FStyle = TheForm.Font.Style;

            // The growth rate is 1.
            MyGrowRate = 1;

            // Append the form's controls to the list.
            ControlList.Clear();
            int num_controls = TheForm.Controls.Count;
            for (int i = 0; i < num_controls; i++)
                Append(TheForm.Controls[i]);

            // Disable resizing.
            MyEnable = false;
        }

        //********************************************************//
        // Record this information and all the control's children.
        private void Append(Control the_control)
        {
            // Don't append controls that are not on this form.
            if (the_control.TopLevelControl != TheForm) return;

            // Don't append any scroll bars.
            if ((the_control is HScrollBar) || (the_control is VScrollBar))
                return;

            // Record the control.
            ControlList.Add(new ControlItem(the_control));

            // Recursively call Append for this control's children.
            int num_controls = the_control.Controls.Count;
            for (int i = 0; i < num_controls; i++)
                Append(the_control.Controls[i]);
        }

        //********************************************************//
        // Resize the items.
        public void Update(float grow_rate)
        {
            // A new cache is built on every update, so fonts are shared only among the controls
            // within one pass.
            FontList fonts = new FontList();
            float font_size = FSize * grow_rate;
            // The form's font is set first. Each control then gets its own scaled font explicitly.
            TheForm.Font = fonts.Find(FName, font_size, FStyle);

            int num_controls = ControlList.Count;
            for (int i = 0; i < num_controls; i++)
            {
                ControlItem control_item = (ControlItem)ControlList[i];
                // Controls that were moved off this form after capture are skipped, but they stay
                // in the list.
                if (control_item.TheControl.TopLevelControl == TheForm)
                {
                    control_item.Refont(grow_rate, fonts);
                    control_item.Resize(grow_rate);
                }
            }

            // The rate is recorded after the controls are updated. Change compares against it.
            MyGrowRate = grow_rate;
        }

        //********************************************************//
        // Keep the form's width to height ratio intact.
        private void Change()
        {
            // Get the current width and height.
            int new_width = TheForm.Width;
            int new_height = TheForm.Height;

            // Fit the sizes to the original width to height ratio.
            if (new_width > (new_height * XSize / YSize))
                new_width = new_height * XSize / YSize;
            else
                new_height = new_width * YSize / XSize;

            // Adjust the fonts by this amount too.
            float grow_rate = (float)new_height / (float)YSize;

            // See, if we need to adjust the fonts.
            if (MyGrowRate != grow_rate)
                // Update items with the new growth rate.
                Update(grow_rate);
        }

        //********************************************************//
        // Set the form's minimum size.
        public void FormMin(float grow_rate)
        {
            // The result is truncated toward zero. A minimum width of 301 at a rate of 1.5 gives
            // 451.
            int x = (int)(XMin * grow_rate);
            int y = (int)(YMin * grow_rate);
            TheForm.MinimumSize = new Size(x, y);
        }

        //********************************************************//
        // Set the form's size.
        public void FormSize(float grow_rate)
        {
            // This also truncates. A width of 401 at 0.5 gives 200. Setting Size raises Resize,
            // which rescales the controls if resizing is enabled.
            int x = (int)(XSize * grow_rate);
            int y = (int)(YSize * grow_rate);
            TheForm.Size = new Size(x, y);
        }

        //********************************************************//
        // When the form resizes, resize the controls too.
        private void Resize(object sender, EventArgs e)
        {
            // See if we need to resize the items.
            if (MyEnable) Change();
        }

        //********************************************************//
        // The list of fonts previously used.
        protected class FontList
        {
            // The list of fonts.
            private ArrayList Fonts;

            public FontList()
            {
                Fonts = new ArrayList();
            }

            public Font Find(string font_name, float font_size,
                         FontStyle font_style)
            {
                // Assume we won't find the font.
                int index = -1;

                // See if the font is in the font list already.
                int num_fonts = Fonts.Count;
                for (int i = 0; i < num_fonts; i++)
                {
                    Font test_font = (Font)Fonts[i];
                    // Font names match without regard to case, but sizes must match exactly as
                    // floats.
                    if ((string.Compare(test_font.Name, font_name, true) == 0) &&
                        (test_font.Size == font_size) &&
                        (test_font.Style == font_style))
                    {
                        // We found the font.
                        index = i;
                        break;
                    }
                }

                // If we didn't find the font, add it.
                if (index == -1)
                {
                    // The new font's index is its position at the end of the list, taken before
                    // the add.
                    index = Fonts.Count;
                    Fonts.Add(new Font(font_name, font_size, font_style));
                }

                return (Font)Fonts[index];
            }
        }

        //********************************************************//
        // This class saves information about a control.
        protected class ControlItem
        {
            public Control TheControl;
            public int XSize, YSize;
            public int ELeft, ERight, ETop, EBottom;
            public string FName;
            public float FSize;
            public FontStyle FStyle;

            //********************************************************//
            // Record this control and the dimensions of the board on
            // which it resides and the font and font size for this control.
            public ControlItem(Control the_control)
            {
                // Record the control.
                TheControl = the_control;

                // Save this control's size and position.
                XSize = the_control.Width;
                YSize = the_control.Height;
                ELeft = the_control.Left;
                // Right and bottom gaps are measured against the parent's client area at capture
                // time. They are only meaningful if the layout is final when Reset runs.
                ERight = the_control.Parent.ClientSize.Width - XSize - ELeft;
                ETop = the_control.Top;
                EBottom = the_control.Parent.ClientSize.Height - YSize - ETop;

                // Record the original font and size.
                FName = the_control.Font.Name;
                FSize = the_control.Font.Size;
                FStyle = the_control.Font.Style;
            }

            //********************************************************//
            // Change the sizes of the fonts in the control according
            // to the grow rate.
            public void Refont(float grow_rate, FontList the_fonts)
            {
                // Change this control's font.
                float font_size = FSize * grow_rate;
                // The font is scaled from the control's own captured size. A captured 8.25 at a
                // rate of 2 gives 16.5.
                TheControl.Font = the_fonts.Find(FName, font_size, FStyle);
            }

            //********************************************************//
            // Resize and reposition this control.
            public void Resize(float grow_rate)
            {
                // Resize.
                int x = (int)(XSize * grow_rate);
                int y = (int)(YSize * grow_rate);

                // Sizes and margins are always scaled from the captured originals, not from the
                // current bounds, so rounding does not accumulate across resizes.
                int elt = (int)(ELeft * grow_rate);
                int erb = (int)(ERight * grow_rate);
                int etp = (int)(ETop * grow_rate);
                int ebm = (int)(EBottom * grow_rate);

                // Find the control's current center.
                int cx = TheControl.Left + TheControl.Width / 2;
                int cy = TheControl.Top + TheControl.Height / 2;

                // Find x and width.
                int new_x;
                // Only the horizontal anchor bits are kept, so the vertical anchors do not affect
                // this switch.
                switch (TheControl.Anchor & (AnchorStyles.Left | AnchorStyles.Right))
                {
                    case AnchorStyles.Left:
                        new_x = elt;
                        break;
                    case AnchorStyles.Right:
                        // A right-anchored control keeps its scaled gap from the parent's current
                        // right edge, not from its original position.
                        new_x = TheControl.Parent.ClientSize.Width - erb - x;
                        break;
                    case AnchorStyles.Left | AnchorStyles.Right:
                        new_x = elt;
                        // When anchored on both sides, the width is whatever space remains between
                        // the two scaled gaps. It is not the scaled width.
                        x = TheControl.Parent.ClientSize.Width - erb - elt;
                        break;
                    default:
                        new_x = cx - x / 2;
                        break;
                }

                // Find y and height.
                int new_y;
                switch (TheControl.Anchor & (AnchorStyles.Top | AnchorStyles.Bottom))
                {
                    case AnchorStyles.Top:
                        new_y = etp;
                        break;
                    case AnchorStyles.Bottom:
                        // A bottom-anchored control keeps its scaled gap from the parent's current
                        // bottom edge.
                        new_y = TheControl.Parent.ClientSize.Height - ebm - y;
                        break;
                    case AnchorStyles.Top | AnchorStyles.Bottom:
                        new_y = etp;
                        // When anchored top and bottom, the height is the space left between the
                        // two scaled gaps.
                        y = TheControl.Parent.ClientSize.Height - ebm - etp;
                        break;
                    default:
                        new_y = cy - y / 2;
                        break;
                }

                // Set the new bounds.
                TheControl.SetBounds(new_x, new_y, x, y);
            }
        }
    }
}
