/*
 * Tests the Nelement tree: numbering, deleting, printing, saving to XML and loading. SaveToXml and
 * LoadFromXml use relative file names. For that reason each test gets a fresh temporary folder,
 * which the constructor makes the current directory and Dispose deletes. The assembly attribute
 * turns off parallel runs, since the current directory is shared by the whole process.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using TalbeRel.NelementsSystem.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalbeRel.NelementsSystem.Tests
{
	public class CoreTests : IDisposable
	{
		private string previousDirectory = Directory.GetCurrentDirectory();
		private string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private const int Inside = (int)NelementStructures.inside;

		public CoreTests()
		{
			Directory.CreateDirectory(folder);
			Directory.SetCurrentDirectory(folder);
		}

		public void Dispose()
		{
			Directory.SetCurrentDirectory(previousDirectory);
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// The structures list is indexed by structure number, and the inside slot holds an
		/// ArrayList of child entries.
		/// </summary>
		private static ArrayList InsideOf(Nelement nelement)
		{
			return (ArrayList)nelement.structures[Inside];
		}

		// Car, with Wheel and Door inside it and Tyre inside Wheel.
		private static Nelement[] MakeCarWheelDoorTyre()
		{
			Nelement car = new Nelement("Car");
			Nelement wheel = new Nelement("Wheel", car, Inside);
			// Door is created before Tyre, so the IDs run Car 1, Wheel 2, Door 3, Tyre 4.
			return new[] { car, wheel, new Nelement("Door", car, Inside), new Nelement("Tyre", wheel, Inside) };
		}

		[Fact]
		public void BuildingATreeGivesNextIDsAndSharesTheTotal()
		{
			Nelement[] tree = MakeCarWheelDoorTyre();

			Assert.Equal(new[] { 1, 2, 3, 4 }, tree.Select(nelement => nelement.nelementID));
			// Every entry reads the same total of 4, not a count of its own subtree.
			Assert.Equal(new[] { 4, 4, 4, 4 }, tree.Select(nelement => nelement.totalNumberOfNelements));
		}

		[Fact]
		public void DeletingAnEntryLowersTheTotalEverywhere()
		{
			Nelement[] tree = MakeCarWheelDoorTyre();

			// The entry to delete is given its parent and the structure it sits in; Wheel must
			// stay, and the three remaining entries must each read 3.
			tree[2].DeleteThisNelement(tree[0], Inside);

			Assert.Equal(new[] { tree[1] }, InsideOf(tree[0]).ToArray());
			Assert.Equal(new[] { 3, 3, 3 }, new[] { tree[0], tree[1], tree[3] }.Select(nelement => nelement.totalNumberOfNelements));
		}

		[Fact]
		public void AnEntryAddedAfterADeletionGetsANewIDAndDeletingItRemovesIt()
		{
			Nelement box = new Nelement("Box");
			Nelement a = new Nelement("A", box, Inside);
			Nelement b = new Nelement("B", box, Inside);
			a.DeleteThisNelement(box, Inside);
			Nelement c = new Nelement("C", box, Inside);
			// Box is 1, A is 2 and B is 3; C, made after A's deletion, must not come out as 3.
			Assert.NotEqual(b.nelementID, c.nelementID);

			// The delete must take C out of the list and leave B.
			c.DeleteThisNelement(box, Inside);

			Assert.Equal(new[] { b }, InsideOf(box).ToArray());
		}

		private static Nelement MakeCar()
		{
			Nelement car = new Nelement("Car");
			new Nelement("Red", car, (int)NelementStructures.properties);
			// This name mixes digits, spaces, a comma, an apostrophe, parentheses, an ampersand, a
			// colon, a slash and an at sign, to exercise how names are saved.
			Nelement wheel = new Nelement("2 Wheels, Tom's (A&B): x/y@z", car, Inside);
			new Nelement("Round", wheel, (int)NelementStructures.properties);
			new Nelement("Tom & Jerry <1>", car, Inside);
			return car;
		}

		[Fact]
		public void PrintingShowsEachStructureAndItsNumberedEntriesIndentedPerLevel()
		{
			// Each structure heading shows its number between dots (properties 3, inside 7) and is
			// indented two spaces past its owner. Entries are numbered from 1 within each
			// structure and sit one tab deeper per level.
			Assert.Equal("Car\n  .3. properties\n\t1 Red\n  .7. inside\n\t1 2 Wheels, Tom's (A&B): x/y@z\n\t  .3. properties\n\t\t1 Round\n\t2 Tom & Jerry <1>\n",
				MakeCar().ToString());
		}

		[Fact]
		public void SavingWritesTheRootsFileWithTokensInElementNames()
		{
			MakeCar().SaveToXml();

			string xml = File.ReadAllText("Car.xml");
			// The wheel, which holds an entry of its own, becomes a tag built from its name; the
			// leaf becomes an n2 element with its name as escaped text.
			Assert.Contains("<DxTxTxD2-MxM-WheelsCOMMAxCOMMA-MxM-TomAPxTxTxAPs-MxM-PxTxTxPAAMPERSANDxAMPERSANDBCPxTxTxCPCOLONxCOLON-MxM-x-SxS-y-ATxAT-z>", xml);
			Assert.Contains("<n2>Tom &amp; Jerry &lt;1&gt;</n2>", xml);
		}

		// The leaf "Tom & Jerry <1>" has to come back as its text, not as escaped XML.
		[Fact]
		public void LoadingGivesBackTheSameTree()
		{
			Nelement car = MakeCar();
			car.SaveToXml();

			Nelement loaded = new Nelement("Car");
			loaded.LoadFromXml("Car.xml");

			// Comparing the printed forms checks names, structure numbers, order and nesting at
			// once.
			Assert.Equal(car.ToString(), loaded.ToString());
		}

		[Fact]
		public void LoadingAMissingFileCreatesIt()
		{
			StringWriter output = new StringWriter();
			TextWriter previousOutput = Console.Out;
			Console.SetOut(output);
			try
			{
				new Nelement("Bike").LoadFromXml("Bike.xml");
			}
			finally
			{
				// Restoring Console.Out in finally keeps a failing load from leaving the console
				// captured for later tests.
				Console.SetOut(previousOutput);
			}

			Assert.Contains("Data file wasn't found so creating it...", output.ToString());
			Assert.True(File.Exists("Bike.xml"));
		}
	}
}
