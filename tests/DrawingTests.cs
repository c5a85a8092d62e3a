/*
 * Tests what an entry and the add icon draw by capturing the console lines that the stub device
 * writes for each sphere and text. Expected lines are rebuilt in the stub's own format, with
 * structure offsets taken from NelementStructureRepresentationLocation. This makes the tests check
 * colours, drawing order and positions rather than hard-coded numbers.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TalbeRel.NelementsSystem.Core;
using TalbeRel.NelementsSystem.Presentation;
using Xunit;

namespace TalbeRel.NelementsSystem.Tests
{
	public class DrawingTests
	{
		// With the device's matrices left as identity, a point (x, y, z) shows at pixel
		// ((1 + x) * 100, (1 - y) * 50).
		private Device device = new Device { Viewport = new Viewport { Width = 200, Height = 100 } };
		/// <summary>
		/// Origin projects to pixel (150, 25), where Car's name text is expected.
		/// </summary>
		private static readonly Vector3 Origin = new Vector3(0.5f, 0.5f, 0.5f);
		private const int Inside = (int)NelementStructures.inside;

		private static string[] Draw(Action draw)
		{
			StringWriter output = new StringWriter();
			TextWriter previousOutput = Console.Out;
			Console.SetOut(output);
			try
			{
				draw();
			}
			finally
			{
				Console.SetOut(previousOutput);
			}
			// Splitting on NewLine and dropping empty entries gives one string per written line.
			return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static string Sphere(float radius, Vector3 at, string colour)
		{
			// Emissive is expected to be Red only for a red sphere and Black for any other colour.
			return "Sphere " + radius + " at (" + at.X + ", " + at.Y + ", " + at.Z + ") ambient " + colour + " emissive " + (colour == "Red" ? "Red" : "Black");
		}

		private static string StructureSphere(Vector3 origin, int structureNumber, string colour)
		{
			// A structure sphere has radius 0.05 and sits at the entry's origin plus its
			// structure's offset.
			return Sphere(0.05f, Vector3.Add(origin, new NelementStructureRepresentationLocation(structureNumber).currentNelementStructureRepresentationLocation), colour);
		}

		private static int[] DrawnStructureNumbers()
		{
			// totalNumberOfStructures is the enum's count and is not drawn; the rest come back in
			// ascending value order, which is the drawing order that the tests expect.
			return Enum.GetValues(typeof(NelementStructures)).Cast<int>().Where(number => number != (int)NelementStructures.totalNumberOfStructures).ToArray();
		}

		[Fact]
		public void DrawingAnEntryDrawsItsSphereNameAndStructures()
		{
			NelementsGraphicRepresentation car = new NelementsGraphicRepresentation(new Nelement("Car"), Origin, device);

			string[] lines = Draw(car.DrawNelement);

			Assert.Equal(new[] { Sphere(0.5f, Origin, "Blue"), "Text Car at {X=150,Y=25} White" }
				.Concat(DrawnStructureNumbers().Select(number => StructureSphere(Origin, number, "Yellow"))), lines);
			// Past the entry sphere and the name, the 13 structure lines all differ, so no two
			// structures share a position.
			Assert.Equal(13, lines.Skip(2).Distinct().Count());
		}

		[Fact]
		public void TheHoverLabelNamesTheStructure()
		{
			NelementsGraphicRepresentation car = new NelementsGraphicRepresentation(new Nelement("Car"), Origin, device);
			((NelementStructureRepresentation)car.nelementStructureRepresentations[3]).mouseIsOverThisStructure = true;

			string[] lines = Draw(car.DrawNelement);

			Assert.Equal(StructureSphere(Origin, Inside, "Yellow"), lines[5]);
			Assert.Equal("Text inside at {X=202,Y=10} White", lines[6]);
		}

		[Fact]
		public void SelectingTurnsRedAndSelectingAnotherStructureReturnsTheFirstToNormal()
		{
			NelementsGraphicRepresentation car = new NelementsGraphicRepresentation(new Nelement("Car"), Origin, device);
			// A structure turns red even though the entry itself is not selected.
			car.SelectNelementStructure(Inside);
			Assert.Contains(StructureSphere(Origin, Inside, "Red"), Draw(car.DrawNelement));

			car.SelectNelementStructure((int)NelementStructures.properties);
			// Selecting properties must turn inside back to yellow.
			car.ShowNelementAsSelected();
			string[] lines = Draw(car.DrawNelement);

			Assert.Equal(Sphere(0.5f, Origin, "Red"), lines[0]);
			Assert.Contains(StructureSphere(Origin, Inside, "Yellow"), lines);
			Assert.Contains(StructureSphere(Origin, (int)NelementStructures.properties, "Red"), lines);
		}

		[Fact]
		public void MovingAnEntryMovesItsStructures()
		{
			NelementsGraphicRepresentation car = new NelementsGraphicRepresentation(new Nelement("Car"), Origin, device);
			Vector3 moved = new Vector3(1, 2, 3);

			// The structure spheres must follow the entry and keep their offsets; the text line is
			// filtered out because its pixel moves too.
			car.ChangeNelementLocation(moved);

			Assert.Equal(new[] { Sphere(0.5f, moved, "Blue") }.Concat(DrawnStructureNumbers().Select(number => StructureSphere(moved, number, "Yellow"))),
				Draw(car.DrawNelement).Where(line => line.StartsWith("Sphere")));
		}

		[Fact]
		public void TheIconDrawsAtItsLocation()
		{
			AddNelementIcon icon = new AddNelementIcon(new Vector3(-3, 4, -7), device);

			// The icon draws only a green sphere of radius 0.5 at the given point, with no text.
			Assert.Equal(new[] { "Sphere 0.5 at (-3, 4, -7) ambient Green emissive Black" }, Draw(icon.DrawIcon));
		}
	}
}
