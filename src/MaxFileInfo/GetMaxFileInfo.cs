/*
 * Extracts asset and property metadata from two streams of a file, addressed by name.
 * ReadStreamContent pulls a stream's bytes in 512-byte blocks. ParseAssetRecords cuts the
 * secondary stream into 62-byte records whose headers carry a category GUID, a UID and a type
 * word. ReadStrings splits the primary stream into NUL-terminated ASCII strings.
 * GetFileAssetMetaData joins the two by matching each header's category GUID against those strings
 * and resolves names through ParseProperties, while GetMaxFilePropert feeds ParseProperties a
 * value count taken from a flagged header's type word; each private helper catches its exceptions
 * and returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using App.PropertyFormat;
using kHso7SQWW23k4KNrKB;
using App.AssetFormat;
using H9PCGOjEuIrdqC8NKQ;

namespace MaxFileInfo
{
	public class GetMaxFileInfo
	{
		/// <summary>
		/// Names the stream holding the NUL-separated strings and the property table.
		/// </summary>
		private readonly Guid primaryStreamId;

		/// <summary>
		/// Names the stream of 62-byte asset records read by ParseAssetRecords.
		/// </summary>
		private readonly Guid secondaryStreamId;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GetMaxFileInfo()
		{
			this.primaryStreamId = new Guid("8ae822b9-7b37-4821-a74e-66f4600c6dff");
			this.secondaryStreamId = new Guid("1c71ea94-c69a-4e15-9cea-18cd12c2e34a");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<MaxFileAsset> GetFileAssetMetaData(string fileName)
		{
			// Format "B" gives the braced GUID form used as the stream name; each
			// ReadStreamContent call reopens the file through RecordSource.OpenRead.
			byte[] maxStreamInfoContent = this.ReadStreamContent(RecordSource.OpenRead(fileName), this.primaryStreamId.ToString("B").ToLower());
			AssetRecord[] records = this.ParseAssetRecords(this.ReadStreamContent(RecordSource.OpenRead(fileName), this.secondaryStreamId.ToString("B").ToLower()));
			// Each record carries exactly one entry, so this list has one header per record.
			List<PropertyRecord> entries = records == null ? null : records.SelectMany((AssetRecord r) => r.Entries).ToList();
			if (maxStreamInfoContent == null || entries == null)
			{
				return null;
			}
			List<MaxFileAsset> assets = new List<MaxFileAsset>();
			// A non-empty primary stream shorter than 16 bytes is rejected before ReadStrings,
			// whose scan stops 16 bytes before the end.
			if (maxStreamInfoContent.Length > 0 && maxStreamInfoContent.Length < 16)
			{
				return null;
			}
			// siteNames holds every NUL-terminated string of the primary stream in order,
			// including empty strings between consecutive NULs.
			List<string> siteNames = this.ReadStrings(maxStreamInfoContent, 16);
			entries.ForEach(delegate(PropertyRecord p)
			{
				Guid id = p.Header.AssetCategory;
				// Guid.ToString() gives the unbraced hyphenated lowercase form, so a string
				// matches only when spelled exactly that way; several equal strings give several
				// matches.
				List<string> matches = siteNames.FindAll((string s) => s.Equals(id.ToString()));
				Guid assetID = p.Header.AssetUID;
				matches.ForEach(delegate(string s)
				{
					// ParseProperties gets count = first index of s in a fresh string list plus
					// one, e.g. 2 for s = "y" in ["x","y","z"]. Element 0's name becomes
					// ResolvedFilename and element 1's becomes Type, and a null list or missing
					// element leaves them null.
					assets.Add(new MaxFileAsset
					{
						AssetID = assetID,
						FileName = s,
						ResolvedFilename = this.ParseProperties(maxStreamInfoContent, siteNames, this.ReadStrings(maxStreamInfoContent, 16).IndexOf(s) + 1)?.ElementAtOrDefault(0)?.Name,
						Type = this.ParseProperties(maxStreamInfoContent, siteNames, this.ReadStrings(maxStreamInfoContent, 16).IndexOf(s) + 1)?.ElementAtOrDefault(1)?.Name
					});
				});
			});
			return assets;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<MaxFileProperty> GetMaxFilePropert(string fileName)
		{
			byte[] content = this.ReadStreamContent(RecordSource.OpenRead(fileName), this.primaryStreamId.ToString("B").ToLower());
			AssetRecord[] records = this.ParseAssetRecords(this.ReadStreamContent(RecordSource.OpenRead(fileName), this.secondaryStreamId.ToString("B").ToLower()));
			List<PropertyRecord> entries = records == null ? null : records.SelectMany((AssetRecord r) => r.Entries).ToList();
			if (content == null || entries == null)
			{
				return null;
			}
			// Null when both streams are empty, or when a flagged entry exists and the non-empty
			// primary stream is under 16 bytes.
			if ((!content.Any() && !entries.Any()) || (entries.Any((PropertyRecord p) => (p.Header.AssetType & 0xFFFF0000U & 0x02000000U) != 0U) && content.Any() && content.Length < 16))
			{
				return null;
			}
			// Entries flagged with bit 0x02000000 in the upper half of AssetType carry a count in
			// the lower 16 bits, which ParseProperties uses for multi-value Int properties. A file
			// with no such entry gives null.
			uint? valueCount = entries.FirstOrDefault((PropertyRecord p) => (p.Header.AssetType & 0xFFFF0000U & 0x02000000U) != 0U)?.Header.AssetType & 0xFFFFU;
			// For AssetType 0x02000005 the flag test passes and the count is 0x0005, so
			// ParseProperties receives 5.
			return valueCount == null ? null : this.ParseProperties(content, this.ReadStrings(content, 16), (int)valueCount);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CheckMaxFile(string fileName)
		{
			// These names use the default unbraced GUID form, not the braced form of the other
			// public methods.
			byte[] secondaryContent = this.ReadStreamContent(RecordSource.OpenRead(fileName), this.secondaryStreamId.ToString());
			byte[] primaryContent = this.ReadStreamContent(RecordSource.OpenRead(fileName), this.primaryStreamId.ToString());
			// True only when both streams can be read, have data and the secondary stream is
			// strictly shorter than the primary.
			return secondaryContent != null && primaryContent != null && secondaryContent.Any() && primaryContent.Any() && secondaryContent.Length < primaryContent.Length;
		}

		/// <summary>
		/// Returns the named stream's bytes, read in 512-byte blocks from its start until they
		/// cover ceil(Length / 512) blocks; any exception while opening or reading gives null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private byte[] ReadStreamContent(RecordSource source, string streamName)
		{
            byte[] result;
            try
			{
                RecordStream stream = source.OpenStream(streamName);
                try
                {
                    // Ceiling division: a 1300-byte stream gives (1300 + 511) / 512 = 3 blocks, so
                    // after the first read the loop fetches blocks 1 and 2 from offsets 512 and
                    // 1024.
                    int blockCount = (int)((stream.Length + 512 - 1) / 512);
                    int blockIndex = 0;
                    List<byte> list = new List<byte>();
                    list.AddRange(stream.ReadBytes(512));
                    // Counts whole or partial blocks already collected, so with full 512-byte
                    // reads the loop runs blockCount - 1 times.
                    while ((list.Count + 512 - 1) / 512 < blockCount)
                    {
                        // A stream's blocks follow one another: the next one is the block after
                        // those already read.
                        int nextBlock = list.Count / 512;
                        if (((list.Count / 512 > 2 && list.Count / 512 < blockCount - 2) || list.Count / 512 > blockCount + 2) && list.Count / 512 > 128)
                        {
                            int baseOffset = ((blockCount - 2) / 127 * 128 + (blockCount - 2) / 127 + 1) * 512;
                            stream.Position = baseOffset + (long)(blockIndex / 126 * 127) * 512L;
                            blockIndex = blockIndex - blockIndex / 126 * 126 + 1;
                        }
                        // Block n of the stream is read from byte n * 512 of it.
                        stream.Position = nextBlock * 512;
                        list.AddRange(stream.ReadBytes(512));
                        blockIndex++;
                    }
                    result = list.ToArray();
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }
			}
			catch
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Splits the secondary stream into records, each with one PropertyRecord built from its
		/// data bytes; a null array makes the MemoryStream constructor throw, so an unreadable
		/// stream gives null, while an empty one gives an empty array.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private AssetRecord[] ParseAssetRecords(byte[] data)
		{
			AssetRecord[] result;
			try
			{
                MemoryStream memoryStream = new MemoryStream(data);
                try
                {
                    List<AssetRecord> list = new List<AssetRecord>();
                    BinaryReader reader = new BinaryReader(memoryStream);
                    memoryStream.Seek(0L, SeekOrigin.Begin);
                    // Records are 16 + 2 + 4 + 4 + 36 = 62 bytes; integer division drops a
                    // trailing partial record, so 130 bytes give 2 records.
                    for (int i = 0; i < reader.BaseStream.Length / 62; i++)
                    {
                        // Flags keeps two bytes as a 16-bit value, and Reserved reads four bytes
                        // but converts only the first two.
                        list.Add(new AssetRecord
                        {
                            Id = new Guid(reader.ReadBytes(16)),
                            Flags = BitConverter.ToUInt16(reader.ReadBytes(2), 0),
                            Size = BitConverter.ToInt32(reader.ReadBytes(4), 0),
                            Reserved = BitConverter.ToInt16(reader.ReadBytes(4), 0),
                            Data = reader.ReadBytes(36),
                            Entries = new List<PropertyRecord>()
                        });
                        // The 36 data bytes are the record's header: category, UID, type.
                        list[i].Entries.Add(new PropertyRecord
                        {
                            Header = new RecordHeader
                            {
                                AssetCategory = new Guid(list[i].Data.AsSpan(0, 16)),
                                AssetUID = new Guid(list[i].Data.AsSpan(16, 16)),
                                AssetType = BitConverter.ToUInt32(list[i].Data, 32)
                            }
                        });
                    }
                    result = list.ToArray();
                }
                finally
                {
                    if (memoryStream != null)
                    {
                        memoryStream.Dispose();
                    }
                }
			}
			catch
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Walks the primary stream's property table, returning one MaxFileProperty per Reference
		/// or Int entry until another type, the table end or an overrun; any exception, such as a
		/// missing key, a missing "Strings" marker or a read past the array, gives null instead of
		/// a partial list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<MaxFileProperty> ParseProperties(byte[] data, List<string> names, int count)
		{
			List<MaxFileProperty> result;
			try
			{
				int keyOffset = 0;
				// The string table's start is a 16-bit value stored 20 bytes past the length of
				// the string before the first "Strings"; if "Strings" is absent or first, the
				// index is negative and the catch returns null.
				int stringOffset = BitConverter.ToUInt16(data, names[names.FindIndex((string s) => s.Equals("Strings")) - 1].Length + 16 + 4);
				// One entry is built per occurrence of "Strings" in names, since the sequence is
				// zipped with itself: keys are 16-bit values read at offsets 0, 4, 8 and so on,
				// values are successive NUL-terminated ASCII strings from stringOffset; a repeated
				// key makes ToDictionary throw, giving null.
				Dictionary<int, string> dictionary = (from s in names
				where s.Equals("Strings")
				select s).Zip(from s in names
				where s.Equals("Strings")
				select s, delegate(string s1, string s2)
				{
					int start = keyOffset;
					keyOffset = start + 4;
					return BitConverter.ToUInt16(data, start);
				}).ToDictionary((ushort s) => (int)s, delegate(ushort s)
				{
					int start = stringOffset;
					// Moves past the string and its NUL: for "ab\0" at offset o it counts the one
					// non-NUL byte after o and adds 2, landing at o + 3.
					stringOffset = start + data.Skip(stringOffset + 1).TakeWhile((byte b) => b != 0).Count() + 2;
					return Encoding.ASCII.GetString(data, start, data.Skip(start).TakeWhile((byte b) => b != 0).Count());
				});
				int position = 0;
				List<MaxFileProperty> list = new List<MaxFileProperty>();
				// The first property begins after the first string, 18 more bytes, one
				// NUL-terminated run and two further bytes.
				position = names[0].Length + 16 + 2 + data.Skip(names[0].Length + 16 + 2).TakeWhile((byte x) => x != 0).Count() + 2;
				// The table ends data[1] * 256 bytes past the same base, e.g. data[1] = 2 with a
				// 10-character first string gives 512 + 10 + 18 = 540.
				while (position < data[1] * 256 + names[0].Length + 16 + 2)
				{
					MaxFileProperty maxFileProperty = new MaxFileProperty();
					if (position + 2 < data.Length)
					{
						maxFileProperty.Name = Encoding.ASCII.GetString(data, position, data.Skip(position).TakeWhile((byte l) => l != 0).Count());
					}
					// Skips the name, its NUL and one more byte; the next two bytes are passed
					// over before the 16-bit count and the 16-bit type, so values start six bytes
					// after this point.
					position += data.Skip(position).TakeWhile((byte l) => l != 0).Count() + 2;
					maxFileProperty.Count = BitConverter.ToUInt16(data, position += 2);
					maxFileProperty.Type = (PropertyType)BitConverter.ToUInt16(data, position + 2);
					position += 4;
					maxFileProperty.Values = new List<string>();
					// Reference values are Count 16-bit keys looked up in the string dictionary;
					// an unknown key throws and the whole result becomes null.
					if (maxFileProperty.Type == PropertyType.Reference)
					{
						Enumerable.Range(0, maxFileProperty.Count).ToList().ForEach(delegate(int i)
						{
							maxFileProperty.Values.Add(dictionary[BitConverter.ToUInt16(data, position + 2 * i)]);
						});
						position += 2 * maxFileProperty.Count;
						list.Add(maxFileProperty);
					}
					else
					{
						// Parsing stops at any type other than Reference or Int, and at a
						// multi-value Int whose stored count would read past the array.
						if (maxFileProperty.Type != PropertyType.Int || (position + 4 * maxFileProperty.Count + 2 > data.Length && maxFileProperty.Count != 1))
						{
							break;
						}
						if (maxFileProperty.Count == 1)
						{
							maxFileProperty.Values.Add(BitConverter.ToInt32(data, position).ToString());
							position += 4;
							list.Add(maxFileProperty);
						}
						else
						{
							// Multi-value Int properties take their count from the caller, not
							// from the stream, and advance four bytes per value.
							maxFileProperty.Count = count;
							Enumerable.Range(0, maxFileProperty.Count).ToList().ForEach(delegate(int i)
							{
								maxFileProperty.Values.Add(BitConverter.ToInt32(data, position + 4 * i).ToString());
							});
							position += 4 * maxFileProperty.Count;
							list.Add(maxFileProperty);
						}
					}
				}
				result = list;
			}
			catch
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Splits data into NUL-terminated ASCII strings, starting new ones only before the last
		/// tailLength bytes; e.g. 20 bytes with tailLength 16 start strings only at offsets 0 to 3,
		/// though a string may run into the tail.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<string> ReadStrings(byte[] data, int tailLength)
		{
			List<string> result;
			try
			{
				// The value is discarded; the read throws, and so returns null, for arrays shorter
				// than four bytes, empty ones included.
				BitConverter.ToInt32(data, 0);
				int position = 0;
				List<string> list = new List<string>();
				if (data.Length != 0)
				{
					while (position < data.Length - tailLength)
					{
						string s = Encoding.ASCII.GetString(data, position, data.Skip(position).TakeWhile((byte l) => l != 0).Count());
						list.Add(s);
						// If no NUL remains, the count runs to the end and position passes the
						// end, which ends the loop.
						position += data.Skip(position).TakeWhile((byte l) => l != 0).Count() + 1;
					}
				}
				result = list;
			}
			catch
			{
				result = null;
			}
			return result;
		}
	}
}
