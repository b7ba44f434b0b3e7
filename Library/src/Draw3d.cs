/*
 * Collects scene primitives between RenderStart and RenderStop as flat 2-D items, each with a view
 * depth, then sorts them and paints them into a GDI+ bitmap. Every Draw call projects its points
 * through the combined view rotation and fixes one shaded colour at once, so nothing is painted
 * until RenderStop. BitmapNew must come first, because RenderStart derives the scale from the
 * bitmap size. BitmapHandle then hands out a GDI handle for the bitmap.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Library
{
  /// <summary>
  /// A plain stand-in for a 3-D renderer, not a real one: it projects the scene orthographically
  /// through the view rotations, fills the faces far to near with a simple light shading, and
  /// leaves every pixel it does not draw exactly the mask colour. Colours are 0x00BBGGRR.
  /// </summary>
  public class Draw3d
  {
    /// <summary>
    /// One queued primitive. Kind selects 0 filled polygon, 1 filled circle, 2 line or 3 text, and
    /// width means the diameter, the pen width or the em size to match.
    /// </summary>
    private class Item
    {
      public float depth;
      public int order;
      public PointF[] points;
      public Color color;
      public float width;
      public int kind;
      public string text;
    }

    private Bitmap TheBitmap;
    private IntPtr TheHandle;
    private ArrayList Items = new ArrayList();
    private Rotate3d View;
    private Vector3d Light;
    private float Scale;
    private Color Mask;

    public void BitmapNew(int width, int height)
    {
      TheBitmap = new Bitmap(width, height);
      TheHandle = IntPtr.Zero;
    }

    public void RenderStart(Vector3d box, ArrayList view, ArrayList light, int mask)
    {
      // Scale maps scene units to pixels so that both the x and y extents of the box fit; e.g. a
      // 400 by 300 bitmap and a 10 by 10 box give min(40, 30) = 30 pixels per unit.
      Scale = Math.Min(TheBitmap.Width / box.x, TheBitmap.Height / box.y);
      View = Rotate3d.Product(view);
      // The light direction is the scene's +z axis turned by the light rotations.
      Light = Rotate3d.Product(light).Apply(new Vector3d(0, 0, 1));
      Mask = ToColor(mask);
      Items.Clear();
    }

    /// <summary>
    /// The font handle is not used: labels are drawn in Arial.
    /// </summary>
    public void TextFont(IntPtr hfont, float depth)
    {
    }

    public void DrawCube(Vector3d center, ArrayList rotations, Vector3d size, int color, int style)
    {
      Rotate3d R = Rotate3d.Product(rotations);
      // All faces share the depth of the centre, so faces of one cube are ordered among themselves
      // only by the order in which they are added.
      float Depth = View.Apply(center).z;
      // Each face: its outward normal's axis and sign, corners counter-clockwise seen from outside.
      int[,] Faces = { { 0, 1 }, { 0, -1 }, { 1, 1 }, { 1, -1 }, { 2, 1 }, { 2, -1 } };

      for (int F=0; F<6; F++)
      {
        int A = Faces[F, 0], S = Faces[F, 1], B = (A + 1) % 3, C = (A + 2) % 3;
        float[] N = new float[3];
        N[A] = S;
        Vector3d Normal = R.Apply(new Vector3d(N));

        // Faces whose rotated normal points away in view z are skipped.
        if (View.Apply(Normal).z < 0)
        {
          continue;
        }

        float[][] U = { new float[] { 1, 1 }, new float[] { -1, 1 }, new float[] { -1, -1 }, new float[] { 1, -1 } };
        ArrayList Corners = new ArrayList();

        foreach (float[] P in U)
        {
          float[] V = new float[3];
          // The face sits at half the size along its own axis. Multiplying the B coordinate by S
          // reverses the corner order on the negative face, so both faces keep the same winding
          // seen from outside.
          V[A] = S * Get(size, A) / 2;
          V[B] = P[0] * S * Get(size, B) / 2;
          V[C] = P[1] * Get(size, C) / 2;
          Vector3d W = R.Apply(new Vector3d(V));
          Corners.Add(new Vector3d(center.x + W.x, center.y + W.y, center.z + W.z));
        }

        Add(0, Depth, Project(Corners), Shade(color, Normal), 0, null);
      }
    }

    public void DrawPolygon(ArrayList points, int color)
    {
      Vector3d A = (Vector3d)points[0], B = (Vector3d)points[1], C = (Vector3d)points[points.Count - 1];
      // The normal comes from the edges to the second and last points. If the first, second and
      // last points lie on a line, N is zero and Shade gives 0.35 of the colour.
      Vector3d N = Cross(new Vector3d(B.x - A.x, B.y - A.y, B.z - A.z), new Vector3d(C.x - A.x, C.y - A.y, C.z - A.z));

      // Turning the normal toward the viewer makes a polygon shade the same whichever way its
      // points wind, and polygons are never skipped.
      if (View.Apply(N).z < 0)
      {
        N = new Vector3d(-N.x, -N.y, -N.z);
      }

      float Depth = 0;

      foreach (Vector3d P in points)
      {
        // Depth is the mean view z of all the points.
        Depth += View.Apply(P).z / points.Count;
      }

      Add(0, Depth, Project(points), Shade(color, N), 0, null);
    }

    public void DrawSphere(Vector3d center, float radius, int slices, int stacks, int color)
    {
      PointF P = Project(center);
      float R = radius * Scale;
      // A sphere becomes a circle of diameter 2R around the projected centre. Its normal is the
      // light direction itself, so it gets full shading when Light has unit length.
      Add(1, View.Apply(center).z, new PointF[] { new PointF(P.X - R, P.Y - R) }, Shade(color, new Vector3d(Light.x, Light.y, Light.z)), 2 * R, null);
    }

    public void DrawCylinder(Vector3d center, ArrayList rotations, float r1, float r2, float length, int slices, int color, int line)
    {
      Vector3d H = Rotate3d.Product(rotations).Apply(new Vector3d(length / 2, 0, 0));
      ArrayList Ends = new ArrayList();
      Ends.Add(new Vector3d(center.x - H.x, center.y - H.y, center.z - H.z));
      Ends.Add(new Vector3d(center.x + H.x, center.y + H.y, center.z + H.z));
      // A cylinder is drawn as a thick line between its projected end centres, as wide in pixels
      // as the sum of the end radii, and shaded with a fixed up normal.
      Add(2, View.Apply(center).z, Project(Ends), Shade(color, new Vector3d(0, 1, 0)), (r1 + r2) * Scale, null);
    }

    public void DrawLine(Vector3d a, Vector3d b, int width, int color)
    {
      ArrayList Ends = new ArrayList();
      Ends.Add(a);
      Ends.Add(b);
      Add(2, (View.Apply(a).z + View.Apply(b).z) / 2, Project(Ends), Shade(color, null), width, null);
    }

    /// <summary>
    /// A label with its lower left corner at the anchor, size in scene units; drawn over the rest.
    /// </summary>
    public void DrawString(Vector3d anchor, int size, int color, string text)
    {
      PointF P = Project(anchor);
      float Em = size * Scale;
      // A depth of float.MaxValue sorts every label after all geometry, so labels are painted on
      // top. The point stored is the top left of the em box, one em above the anchor.
      Add(3, float.MaxValue, new PointF[] { new PointF(P.X, P.Y - Em) }, Shade(color, null), Em, text);
    }

    public void RenderStop()
    {
      // Ascending depth paints lower view z first. Equal depths fall back to insertion order,
      // because ArrayList.Sort is not stable.
      Items.Sort(new ByDepth());
      Graphics G = Graphics.FromImage(TheBitmap);
      G.Clear(Mask);
      // With anti-aliasing off, edge pixels take the item colour and never a blend with the mask
      // behind them.
      G.SmoothingMode = SmoothingMode.None;

      foreach (Item I in Items)
      {
        SolidBrush Brush = new SolidBrush(I.color);

        switch (I.kind)
        {
          case 0 :
            G.FillPolygon(Brush, I.points);
            break;
          case 1 :
            G.FillEllipse(Brush, I.points[0].X, I.points[0].Y, I.width, I.width);
            break;
          case 2 :
            // A pen narrower than one pixel is widened to one so that thin lines stay visible.
            Pen P = new Pen(I.color, Math.Max(1, I.width));
            G.DrawLine(P, I.points[0], I.points[1]);
            P.Dispose();
            break;
          case 3 :
            GraphicsPath Path = new GraphicsPath();
            // Text is filled as a path, with the em size in pixels.
            Path.AddString(I.text, new FontFamily("Arial"), (int)FontStyle.Regular, I.width, I.points[0], StringFormat.GenericTypographic);
            G.FillPath(Brush, Path);
            Path.Dispose();
            break;
        }

        Brush.Dispose();
      }

      G.Dispose();
    }

    public IntPtr BitmapHandle
    {
      get
      {
        // The handle is made on first request and reused until BitmapNew or BitmapDelete resets
        // the field.
        if (TheHandle == IntPtr.Zero)
        {
          TheHandle = TheBitmap.GetHbitmap();
        }

        return TheHandle;
      }
    }

    public void BitmapDelete()
    {
      TheBitmap.Dispose();
      TheHandle = IntPtr.Zero;
    }

  //------------------------------------------------------------

    private class ByDepth : IComparer
    {
      public int Compare(object a, object b)
      {
        Item A = (Item)a, B = (Item)b;
        int C = A.depth.CompareTo(B.depth);
        return (C != 0) ? C : A.order.CompareTo(B.order);
      }
    }

    private void Add(int kind, float depth, PointF[] points, Color color, float width, string text)
    {
      Item I = new Item();
      I.kind = kind;
      I.depth = depth;
      I.order = Items.Count;
      I.points = points;
      I.color = color;
      I.width = width;
      I.text = text;
      Items.Add(I);
    }

    private PointF Project(Vector3d p)
    {
      Vector3d E = View.Apply(p);
      // Screen y grows downward, so view y is subtracted. View z is dropped, which gives an
      // orthographic projection centred on the bitmap.
      return new PointF(TheBitmap.Width / 2f + E.x * Scale, TheBitmap.Height / 2f - E.y * Scale);
    }

    private PointF[] Project(ArrayList points)
    {
      PointF[] Result = new PointF[points.Count];

      for (int I=0; I<points.Count; I++)
      {
        Result[I] = Project((Vector3d)points[I]);
      }

      return Result;
    }

    private static float Get(Vector3d v, int axis)
    {
      return (axis == 0) ? v.x : ((axis == 1) ? v.y : v.z);
    }

    private static Vector3d Cross(Vector3d a, Vector3d b)
    {
      return new Vector3d(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    private static Color ToColor(int c)
    {
      // Unpacks 0x00BBGGRR: the low byte is red, so 0x0000FF gives pure red and 0xFF0000 pure
      // blue.
      return Color.FromArgb(c & 0xFF, (c >> 8) & 0xFF, (c >> 16) & 0xFF);
    }

    /// <summary>
    /// The colour lit by the light on a face with the normal n (none: unlit), never pure black.
    /// </summary>
    private Color Shade(int color, Vector3d n)
    {
      Color C = ToColor(color);
      double K = 1;

      if (n != null)
      {
        double L = Math.Sqrt(n.x * n.x + n.y * n.y + n.z * n.z);
        // K runs from 0.35 for faces turned away from the light up to 1 for a normal along a unit
        // light; e.g. a normal at 60 degrees to a unit light gives 0.35 + 0.65 * 0.5 = 0.675.
        K = 0.35 + 0.65 * Math.Max(0, (L == 0) ? 0 : (n.x * Light.x + n.y * Light.y + n.z * Light.z) / L);
      }

      // With K = 0.675, a channel of 200 becomes (int)135.0 = 135, and the fraction is truncated.
      return Color.FromArgb(Math.Max(1, (int)(C.R * K)), Math.Max(1, (int)(C.G * K)), Math.Max(1, (int)(C.B * K)));
    }
  }
}
