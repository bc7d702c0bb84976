using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// Main writes to the one Console: tests that capture it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MaxFileInfo.Tests
{
	/// <summary>
	/// samples/sample.max, patched copies of it, and what Main prints.
	/// </summary>
	internal static class Sample
	{
		public static readonly string FileName = Path.Combine(AppContext.BaseDirectory, "sample.max");

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Copy(Action<byte[]> patch)
		{
			byte[] data = File.ReadAllBytes(Sample.FileName);
			patch(data);
			string copy = Path.GetTempFileName();
			File.WriteAllBytes(copy, data);
			return copy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Run(params string[] args)
		{
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				Program.Main(args);
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}
	}
}
