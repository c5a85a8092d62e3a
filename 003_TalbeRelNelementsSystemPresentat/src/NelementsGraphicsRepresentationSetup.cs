/*
 * Sets the normal material colours for drawing: yellow for structure spheres, blue for entry
 * spheres and green for the add icon, each with a black Emissive. It also projects a 3D origin to
 * a screen pixel through the device's viewport, projection and view transforms, and stores that
 * pixel as the place where a name is written.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace TalbeRel.NelementsSystem.Presentation
{
	public partial class NelementStructureRepresentation
	{
		public void SetupNormalNelementStructureColorForTheDrawingDevice()
		{
			// A black Emissive also undoes the red of ShowNelementStructureAsSelected.
			nelementStructureMaterial.Ambient = nelementStructureMaterial.Diffuse = Color.Yellow;
			nelementStructureMaterial.Emissive = Color.Black;
		}

		private void GetNelementStructureLocationOnScreen()
		{
			Device device = parentNelementsGraphicRepresentation.nelementsDrawingDevice;
			// The world matrix is identity, so the origin counts as already in world space; with
			// identity view and projection and a 200 by 100 viewport, (0.5, 0.5, 0.5) gives X = (1
			// + 0.5) * 100 = 150 and Y = (1 - 0.5) * 50 = 25.
			Vector3 screen = Vector3.Project(nelementStructureRepresentationOriginLocation, device.Viewport, device.Transform.Projection, device.Transform.View, Matrix.Identity);
			// The int casts drop the fraction, so 150.9 becomes 150.
			nelementStructureNameLocationOnScreen = new Point((int)screen.X, (int)screen.Y);
		}
	}

	public partial class NelementsGraphicRepresentation
	{
		private void SetupNormalNelementColorForTheDrawingDevice()
		{
			nelementMaterial.Ambient = nelementMaterial.Diffuse = Color.Blue;
			// A black Emissive adds no light of its own, so the sphere shows only its blue Ambient
			// and Diffuse.
			nelementMaterial.Emissive = Color.Black;
		}

		private void GetNelementLocationOnScreen()
		{
			Vector3 screen = Vector3.Project(nelementOriginLocation, nelementsDrawingDevice.Viewport, nelementsDrawingDevice.Transform.Projection, nelementsDrawingDevice.Transform.View, Matrix.Identity);
			nelementNameLocationOnScreen = new Point((int)screen.X, (int)screen.Y);
		}
	}

	public partial class AddNelementIcon
	{
		private void SetupMaterial()
		{
			iconMaterial.Ambient = iconMaterial.Diffuse = Color.Green;
			iconMaterial.Emissive = Color.Black;
		}
	}
}
