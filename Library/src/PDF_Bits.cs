using System;

namespace Library
{

public partial class Canvas
{
	protected partial class PDF_Bits
	{
		/// <summary>
		/// Function: data, appends the value as a code of the given number of bits, the highest
		/// bit first, as PDF's LZWDecode reads them
		/// </summary>
		public void Data(int bits, int value)
		{
			int len = ((b_size + bits - 1) >> 3) + 1;
			if(len > b_data.Length)
			{
				byte[] data = new byte[Math.Max(len,b_data.Length * 2)];
				Array.Copy(b_data,data,b_data.Length);
				b_data = data;
			}
			for(int i=bits-1;i>=0;i--)
			{
				if(((value >> i) & 1) != 0)
				{
					b_data[b_size >> 3] |= (byte)(0x80 >> (b_size & 7));
				}
				b_size++;
			}
		}
	}
}

}
