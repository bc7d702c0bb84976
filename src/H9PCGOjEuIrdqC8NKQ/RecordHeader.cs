using System;
using System.Runtime.CompilerServices;

namespace H9PCGOjEuIrdqC8NKQ
{
	/// <summary>
	/// The 36 bytes of a record's Data: asset category, asset UID and type flags.
	/// </summary>
	internal class RecordHeader
	{
		public Guid AssetCategory;

		public Guid AssetUID;

		public uint AssetType;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RecordHeader()
		{
			
		}
	}
}
