/*
 * Console front end: Main takes a command word and file names, uses a new GetMaxFileInfo for each
 * file, and prints either one tab-separated line per asset or each property with its values
 * indented. A file whose result is null prints nothing beyond any heading, and commands other than
 * the two recognized ones print the help text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace MaxFileInfo
{
	public class Program
	{
		/// <summary>
		/// A null result, from a file whose streams cannot be read or parsed, is skipped without
		/// output.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PrintAsset(string file)
		{
			List<MaxFileAsset> fileAssetMetaData = new GetMaxFileInfo().GetFileAssetMetaData(file);
			if (fileAssetMetaData != null)
			{
				fileAssetMetaData.ForEach(delegate(MaxFileAsset f)
				{
					Console.WriteLine(string.Concat(new string[]
					{
						"Type:",
						f.Type,
						"\tID:",
						f.AssetID.ToString(),
						"\tFileName:",
						f.FileName,
						"\tResolvedFilename:",
						f.ResolvedFilename
					}));
				});
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PrintAsset(string[] files)
		{
			for (int i = 0; i < files.Length; i++)
			{
				// The heading is printed before the lookup, so a file that fails still shows it.
				Console.WriteLine("Read " + files[i] + " ssets ===");
				List<MaxFileAsset> fileAssetMetaData = new GetMaxFileInfo().GetFileAssetMetaData(files[i]);
				if (fileAssetMetaData != null)
				{
					fileAssetMetaData.ForEach(delegate(MaxFileAsset f)
					{
						Console.WriteLine(string.Concat(new string[]
						{
							"Type:",
							f.Type,
							"\tID:",
							f.AssetID.ToString(),
							"\tFileName:",
							f.FileName,
							"\tResolvedFilename:",
							f.ResolvedFilename
						}));
					});
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PrintPropert(string file)
		{
			List<MaxFileProperty> maxFilePropert = new GetMaxFileInfo().GetMaxFilePropert(file);
			// The heading follows the lookup but precedes the null check, so it appears even when
			// parsing fails.
			Console.WriteLine("======" + file + " Properties ========");
			if (maxFilePropert != null)
			{
				maxFilePropert.ForEach(delegate(MaxFileProperty max)
				{
					// Count prints as a number and Type through the enum's ToString, which gives
					// the member name, or the number for an undefined value.
					Console.WriteLine(string.Concat(new object[]
					{
						"Name:",
						max.Name,
						"    count:",
						max.Count,
						"   Type:",
						max.Type
					}));
					// ParseProperties sets Values on every property it returns, so this never
					// meets a null list.
					max.Values.ForEach(delegate(string v)
					{
						Console.WriteLine("\tValue:" + v);
					});
				});
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PrintPropert(string[] files)
		{
			for (int i = 0; i < files.Length; i++)
			{
				List<MaxFileProperty> maxFilePropert = new GetMaxFileInfo().GetMaxFilePropert(files[i]);
				Console.WriteLine("======" + files[i] + " Properties ========");
				if (maxFilePropert != null)
				{
					maxFilePropert.ForEach(delegate(MaxFileProperty max)
					{
						Console.WriteLine(string.Concat(new object[]
						{
							"Name:",
							max.Name,
							"    count:",
							max.Count,
							"   Type:",
							max.Type
						}));
						max.Values.ForEach(delegate(string v)
						{
							Console.WriteLine("\tValue:" + v);
						});
					});
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PrintHelp()
		{
			Console.WriteLine("GetMaxFileMetaData Help:\r\nGetMaxFileMetaData.exe  --command  FileName  FileName1  FileNameN.....\r\n  --command\r\n\r\n-asset               =   get max file assets information");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Main(string[] ars)
		{
			// With no arguments only the one-line usage text is printed.
			if (ars.Length == 0)
			{
				Console.WriteLine("Maix<max_file_name>\nget max file meta infor");
			}
			else
			{
				// Uppercasing with the invariant culture makes the command case-insensitive, so
				// "-asset" and "-Asset" both match "-ASSET".
				string command = ars[0].ToUpper(CultureInfo.InvariantCulture);
				if (command != null)
				{
					if (command == "-ASSET")
					{
						// Every argument after the command is a file name, so "-asset a b" gives
						// files = ["a", "b"].
						string[] files = new string[ars.Length - 1];
						if (ars.Length > 1)
						{
							Array.Copy(ars, 1, files, 0, ars.Length - 1);
							Program.PrintAsset(files);
						}
						else
						{
							Program.PrintAsset(ars[0]);
						}
						Console.WriteLine("print max file assets info!");
						return;
					}
					if (command == "-PROPERTY")
					{
						string[] files = new string[ars.Length - 1];
						if (ars.Length > 1)
						{
							Array.Copy(ars, 1, files, 0, ars.Length - 1);
							Program.PrintPropert(files);
						}
						else
						{
							Program.PrintPropert(ars[0]);
						}
						Console.WriteLine("print max file property info!");
						return;
					}
				}
				// Reached for any first argument that is neither -ASSET nor -PROPERTY after
				// uppercasing.
				Program.PrintHelp();
			}
		}
	}
}
