/*
 * Runs the -asset command and GetFileAssetMetaData on samples/sample.max and on patched temporary
 * copies, then checks the printed lines exactly or by prefix. Each patch edits raw bytes: block 0
 * starts at byte 512, and bytes 20 to 23 hold the first header entry's stream length.
 */
using System;
using System.Runtime.CompilerServices;
using Xunit;

namespace MaxFileInfo.Tests
{
	public class AssetTests
	{
		[Fact]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AssetPrintsEachRecordWhoseCategoryIsASiteName()
		{
			Assert.Equal("Read " + Sample.FileName + " ssets ===\n"
				+ "Type:Bitmap\tID:11111111-2222-3333-4444-555555555555\tFileName:3f2504e0-4f89-11d3-9a0c-0305e82c3301\tResolvedFilename:maps/bricks.png\n"
				+ "Type:Bitmap\tID:66666666-7777-8888-9999-aaaaaaaaaaaa\tFileName:7c9e6679-7425-40de-944b-e07fc1f90ae7\tResolvedFilename:maps/bricks.png\n"
				+ "print max file assets info!\n", Sample.Run("-asset", Sample.FileName));
		}

		[Fact]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AFileThatCannotBeReadGivesNoAsset()
		{
			// Shrinks the first header entry's stream to 10 bytes; GetFileAssetMetaData then
			// returns null rather than throwing.
			string shortInfo = Sample.Copy(delegate(byte[] data)
			{
				BitConverter.GetBytes(10).CopyTo(data, 20);
			});
			Assert.Null(new GetMaxFileInfo().GetFileAssetMetaData(shortInfo));
			// An unreadable file still prints its own heading, and Main goes on to the next file
			// name.
			Assert.StartsWith("Read missing.max ssets ===\nRead " + Sample.FileName + " ssets ===\nType:Bitmap", Sample.Run("-asset", "missing.max", Sample.FileName));
		}

		[Fact]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AnAssetIsListedWhenItsPropertiesStopBeforeTheType()
		{
			string otherType = Sample.Copy(delegate(byte[] data)
			{
				// Bitmap's type, at 0x42 of the info stream, becomes 1: one property is read.
				data[512 + 0x42] = 1;
			});
			// Type prints empty while ID and both file names stay the same.
			Assert.StartsWith("Read " + otherType + " ssets ===\n"
				+ "Type:\tID:11111111-2222-3333-4444-555555555555\tFileName:3f2504e0-4f89-11d3-9a0c-0305e82c3301\tResolvedFilename:maps/bricks.png\n", Sample.Run("-asset", otherType));
		}
	}
}
