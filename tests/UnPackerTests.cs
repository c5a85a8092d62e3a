/*
 * Runs the unpacker's private Main by reflection on a copy of nelements.exe.packed from the test
 * output folder. The password is fed on standard input and the output is captured. Each run gets
 * its own folder under one random temporary folder. The right password must write Nelements.exe
 * with known bytes; a wrong one must print an error and write nothing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using TalbeRel.NelementsSystem.Setup;
using Xunit;

namespace TalbeRel.NelementsSystem.Tests
{
	public class UnPackerTests
	{
		// Runs Main in a new folder holding nelements.exe.packed, with the password typed at the
		// prompt, and gives back what it printed.
		private static string RunUnPacker(string folder, string typedPassword)
		{
			Directory.CreateDirectory(folder);
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "nelements.exe.packed"), Path.Combine(folder, "nelements.exe.packed"));
			string previousDirectory = Directory.GetCurrentDirectory();
			TextReader previousInput = Console.In;
			TextWriter previousOutput = Console.Out;
			StringWriter output = new StringWriter();
			Directory.SetCurrentDirectory(folder);
			// The typed text ends in a newline, so a line read at the prompt stops there.
			Console.SetIn(new StringReader(typedPassword));
			Console.SetOut(output);
			try
			{
				// Main is static and takes no parameters, so both the target and the arguments are
				// null.
				typeof(NelementsUnPacker).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			}
			finally
			{
				Console.SetIn(previousInput);
				Console.SetOut(previousOutput);
				// The console and the current directory are restored even when Main throws, so
				// later tests are not affected.
				Directory.SetCurrentDirectory(previousDirectory);
			}
			return output.ToString();
		}

		[Fact]
		public void TheRightPasswordUnpacksAndAWrongOneDoesNot()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

			RunUnPacker(Path.Combine(folder, "right"), "secret\n");
			string wrongOutput = RunUnPacker(Path.Combine(folder, "wrong"), "guess\n");

			Assert.Equal(Encoding.ASCII.GetBytes("Nelements test bytes\n"), File.ReadAllBytes(Path.Combine(folder, "right", "Nelements.exe")));
			Assert.Contains("Wrong password...", wrongOutput);
			Assert.False(File.Exists(Path.Combine(folder, "wrong", "Nelements.exe")));
			// The folder is deleted only when every assertion has passed.
			Directory.Delete(folder, true);
		}
	}
}
