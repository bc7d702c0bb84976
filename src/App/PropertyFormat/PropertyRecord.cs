/*
 * Carries a record header plus key, length and payload fields, of which ParseAssetRecords fills
 * only Header.
 */
using System.Runtime.CompilerServices;
using H9PCGOjEuIrdqC8NKQ;

namespace App.PropertyFormat
{
	internal class PropertyRecord
	{
        public uint Key;

		public int Length;

		public RecordHeader Header;

		public byte[] Payload;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PropertyRecord()
		{
			
		}
    }
}
