/*
 * Holds one 62-byte record parsed from the secondary stream; its 36 data bytes become the single
 * header entry in Entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using App.PropertyFormat;

namespace App.AssetFormat
{
	internal class AssetRecord
	{
        public Guid Id;

		public uint Flags;

		public int Size;

		public int Reserved;

		public byte[] Data;

		public List<PropertyRecord> Entries;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetRecord()
		{
			
		}
    }
}
