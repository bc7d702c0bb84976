using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace kHso7SQWW23k4KNrKB
{
	/// <summary>
	/// The container file: a 512-byte header of 24-byte entries (stream GUID, first block, length
	/// in bytes), then 512-byte blocks, block n at byte (n + 1) * 512.
	/// </summary>
	internal class RecordSource
	{
		public string FileName;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RecordSource()
		{
			
		}

		/// <summary>
		/// Only keeps the name: the file is opened by each OpenStream.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RecordSource OpenRead(string fileName)
		{
			return new RecordSource
			{
				FileName = fileName
			};
		}

		/// <summary>
		/// Takes the stream's GUID as text in any form Guid.Parse reads; throws when the header has
		/// no entry for it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RecordStream OpenStream(string streamName)
		{
			Guid id = Guid.Parse(streamName);
			byte[] data = File.ReadAllBytes(this.FileName);
			for (int entry = 0; entry + 24 <= 512; entry += 24)
			{
				if (new Guid(data.AsSpan(entry, 16)) == id)
				{
					int firstBlock = BitConverter.ToInt32(data, entry + 16);
					int length = BitConverter.ToInt32(data, entry + 20);
					return new RecordStream(new MemoryStream(data, (firstBlock + 1) * 512, length));
				}
			}
			throw new FileNotFoundException("No stream " + streamName + " in " + this.FileName);
		}
	}
}
