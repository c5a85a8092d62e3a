/*
 * Reads a password from the console and uses it to decrypt the packed file into Nelements.exe.
 */
using System;

namespace TalbeRel.NelementsSystem.Setup
{
	public class NelementsUnPacker
	{
		private static void Main()
		{
			Console.WriteLine("\nNelements UnPacker\n");
			Console.Write("Please enter the password to unpack Nelements: ");
			string password = Console.ReadLine();
			// A false result is reported as a wrong password.
			if (!new EncryptionTool().DecryptFile("nelements.exe.packed", "Nelements.exe", password))
				Console.WriteLine("Wrong password...");
		}
	}
}
