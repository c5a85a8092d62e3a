/*
 * Tests the scene tables of NelementLocationsInformationProvider: how many positions each scene
 * holds, the coordinates of a first position, and how overall position numbers map to scenes.
 */
using System.Linq;
using Microsoft.DirectX;
using TalbeRel.NelementsSystem.Presentation;
using Xunit;

namespace TalbeRel.NelementsSystem.Tests
{
	public class LayoutTests
	{
		[Fact]
		public void EachSceneHoldsItsPositionsReadFromOne()
		{
			Assert.Equal(new[] { 7, 10, 8, 6, 0 }, new[] { 1, 2, 3, 4, 5 }.Select(scene => new NelementLocationsInformationProvider(scene).MaximumAvailablePositionsInScene));
			Vector3 first = new NelementLocationsInformationProvider(1).GetNelementLocationInfoWithinScene(1);
			Assert.Equal(new[] { -5f, -2f, -2f }, new[] { first.X, first.Y, first.Z });
		}

		[Fact]
		public void OverallPositionNumbersRunAcrossTheScenes()
		{
			NelementLocationsInformationProvider provider = new NelementLocationsInformationProvider(1);

			// With 7, 10, 8 and 6 positions, scenes 1 to 4 cover overall positions 1–7, 8–17,
			// 18–25 and 26–31. So 8 falls in scene 2, and 32 lies past the end and gives -1.
			Assert.Equal(2, provider.NelementPositionXIsInWhichSceneNumber(8));
			Assert.Equal(-1, provider.NelementPositionXIsInWhichSceneNumber(32));
			Assert.Equal(31, provider.GetTheLastSupportedNelementPositionOverall());
			Assert.Equal(8, provider.GetNelementIndexForTheFirstPositionInNelementScene(2));
			Assert.Equal(17, provider.GetNelementIndexForTheLastPositionInNelementScene(2));
		}
	}
}
