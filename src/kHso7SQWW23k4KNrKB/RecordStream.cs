using System.IO;
using System.Runtime.CompilerServices;

namespace kHso7SQWW23k4KNrKB
{
	/// <summary>
	/// Reads one stream's own bytes; Position and Length count from the stream's start.
	/// </summary>
	internal class RecordStream : BinaryReader
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RecordStream(Stream input) : base(input)
		{
			
		}

		public long Length
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.BaseStream.Length;
			}
		}

		public long Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.BaseStream.Position;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.BaseStream.Position = value;
			}
		}
	}
}
