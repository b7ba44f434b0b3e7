using System;

namespace Library
{
  /// <summary>
  /// A point or a size in the scene of Draw3d.
  /// </summary>
  public class Vector3d
  {
    public float x;
    public float y;
    public float z;

    public Vector3d(float x, float y, float z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public Vector3d(float[] xyz) : this(xyz[0], xyz[1], xyz[2])
    {
    }
  }
}
