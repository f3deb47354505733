/*
 * Lets one 32-bit value be read as a uint, an int or a float.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace OBDEZA
{
    //Help union純數字類型的轉換
    [StructLayout(LayoutKind.Explicit)]
	public struct MByte4{
		/// <summary>
		/// All three fields share offset 0, so writing one overwrites the others' bits; for
		/// example, iv = -1 reads back as uv = 4294967295.
		/// </summary>
		[FieldOffset(0)] public uint uv;
		[FieldOffset(0)] public int iv;
		[FieldOffset(0)] public float fv;
	}
}
