using System;

namespace Library
{
  /// <summary>
  /// A rotation by an angle in degrees about an axis, right-handed, as a 3x3 matrix.
  /// </summary>
  public class Rotate3d
  {
    public float[,] m = new float[3, 3];

    public Rotate3d(float angle, float ax, float ay, float az)
    {
      double L = Math.Sqrt(ax * ax + ay * ay + az * az);
      double X = (L == 0) ? 0 : ax / L, Y = (L == 0) ? 1 : ay / L, Z = (L == 0) ? 0 : az / L;
      double A = angle * Math.PI / 180, C = Math.Cos(A), S = Math.Sin(A), T = 1 - C;
      m[0, 0] = (float)(T * X * X + C); m[0, 1] = (float)(T * X * Y - S * Z); m[0, 2] = (float)(T * X * Z + S * Y);
      m[1, 0] = (float)(T * X * Y + S * Z); m[1, 1] = (float)(T * Y * Y + C); m[1, 2] = (float)(T * Y * Z - S * X);
      m[2, 0] = (float)(T * X * Z - S * Y); m[2, 1] = (float)(T * Y * Z + S * X); m[2, 2] = (float)(T * Z * Z + C);
    }

    private Rotate3d()
    {
      m[0, 0] = m[1, 1] = m[2, 2] = 1;
    }

    /// <summary>
    /// The product of a list of rotations, the first outermost; an empty list is no rotation.
    /// </summary>
    public static Rotate3d Product(System.Collections.ArrayList list)
    {
      Rotate3d R = new Rotate3d();

      foreach (Rotate3d N in list)
      {
        Rotate3d P = new Rotate3d();

        for (int I=0; I<3; I++)
        {
          for (int J=0; J<3; J++)
          {
            P.m[I, J] = R.m[I, 0] * N.m[0, J] + R.m[I, 1] * N.m[1, J] + R.m[I, 2] * N.m[2, J];
          }
        }

        R = P;
      }

      return R;
    }

    public Vector3d Apply(Vector3d v)
    {
      return new Vector3d(m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z, m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z, m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z);
    }
  }
}
