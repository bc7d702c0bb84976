/*
 * Checks Main's usage and help output and how header entries are found: CheckMaxFile matches
 * streams by GUID, and an entry's length sets how much of a stream is read.
 */
using System;
using System.Runtime.CompilerServices;
using Xunit;

namespace MaxFileInfo.Tests
{
	public class ContainerTests
	{
		[Fact]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MainWithoutArgumentsPrintsTheUsageLine()
		{
			Assert.Equal("Maix<max_file_name>\nget max file meta infor\n", Sample.Run());
		}

		[Fact]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MainWithAnUnknownCommandPrintsTheHelp()
		{
			Assert.StartsWith("GetMaxFileMetaData Help:", Sample.Run("-unknown", Sample.FileName));
		}

		[Fact]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckMaxFileFindsEachStreamByItsGuid()
		{
			// Swaps the first two entries' GUIDs but keeps their block and length fields, so each
			// GUID points at the other's data.
			string swapped = Sample.Copy(delegate(byte[] data)
			{
				byte[] primary = data[0..16];
				Array.Copy(data, 24, data, 0, 16);
				Array.Copy(primary, 0, data, 24, 16);
			});
			Assert.True(new GetMaxFileInfo().CheckMaxFile(Sample.FileName));
			// A swapped copy and a missing file both give false rather than an exception.
			Assert.False(new GetMaxFileInfo().CheckMaxFile(swapped));
			Assert.False(new GetMaxFileInfo().CheckMaxFile("missing.max"));
		}

		[Fact]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AStreamLongerThanOneBlockIsReadWhole()
		{
			// The info stream runs on into block 1; its site names stay in block 0.
			string longInfo = Sample.Copy(delegate(byte[] data)
			{
				// 1000 bytes spans two 512-byte blocks; OpenStream slices the whole file array, so
				// the read runs on into block 1.
				BitConverter.GetBytes(1000).CopyTo(data, 20);
			});
			Assert.Equal(2, new GetMaxFileInfo().GetFileAssetMetaData(longInfo).Count);
		}
	}
}
