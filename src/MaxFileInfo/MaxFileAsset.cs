/*
 * One asset row that GetFileAssetMetaData builds and PrintAsset prints.
 */
using System;
using System.Runtime.CompilerServices;

namespace MaxFileInfo
{
	public class MaxFileAsset
	{
		public Guid AssetID;

		public string FileName;

		public string ResolvedFilename;

		public string Type;
    }
}
