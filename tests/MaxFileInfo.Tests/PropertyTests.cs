using System.Runtime.CompilerServices;
using Xunit;

namespace MaxFileInfo.Tests
{
	public class PropertyTests
	{
		[Fact]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PropertyPrintsEachPropertyWithItsValues()
		{
			// Channels stores a count of 2 and takes 3 from record 1's AssetType, 0x02000003.
			Assert.Equal("======" + Sample.FileName + " Properties ========\n"
				+ "Name:maps/bricks.png    count:1   Type:Int\n\tValue:2048\n"
				+ "Name:Bitmap    count:2   Type:Reference\n\tValue:diffuse\n\tValue:specular\n"
				+ "Name:Channels    count:3   Type:Int\n\tValue:10\n\tValue:20\n\tValue:30\n"
				+ "print max file property info!\n", Sample.Run("-property", Sample.FileName));
			string otherValues = Sample.Copy(delegate(byte[] data)
			{
				// Bitmap's first key, at 0x44, becomes 0x0201 ("normal"), and "roughness", after
				// "specular" in the string table, becomes "rough".
				data[512 + 0x44] = 1;
				data[512 + 0x45] = 2;
				data[512 + 0x11D] = 0;
			});
			Assert.Contains("\tValue:normal\n\tValue:specular\n", Sample.Run("-property", otherValues));
		}

		[Fact]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PropertyKeepsWhatItReadBeforeAFault()
		{
			string otherType = Sample.Copy(delegate(byte[] data)
			{
				// Bitmap's type, at 0x42 of the info stream, becomes 1.
				data[512 + 0x42] = 1;
			});
			Assert.Equal("======" + otherType + " Properties ========\n"
				+ "Name:maps/bricks.png    count:1   Type:Int\n\tValue:2048\n"
				+ "print max file property info!\n", Sample.Run("-property", otherType));
			Assert.StartsWith("======missing.max Properties ========\n======" + Sample.FileName + " Properties ========\nName:maps/bricks.png", Sample.Run("-property", "missing.max", Sample.FileName));
			string noFlag = Sample.Copy(delegate(byte[] data)
			{
				// Record 1's AssetType, 0x02000003, loses its flag: no record carries a count.
				data[1024 + 26 + 35] = 0;
			});
			Assert.StartsWith("======" + noFlag + " Properties ========\n======" + Sample.FileName + " Properties ========\nName:maps/bricks.png", Sample.Run("-property", noFlag, Sample.FileName));
		}
	}
}
