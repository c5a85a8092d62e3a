/*
 * Draws nelements with Direct3D: each nelement is a 0.5-radius sphere with its name drawn in
 * screen space, surrounded by small structure spheres, and the add icon is a separate sphere of
 * the same size. NelementsGraphicRepresentation owns the device, font and origin, and each
 * NelementStructureRepresentation reads these from its parent and sits at the parent origin plus
 * an offset derived from its structure number. Every mesh spins about Y at an angle taken from the
 * tick count, so each draw pass moves the animation on. Selection paints materials red, and the
 * normal-color setup methods put them back.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TalbeRel.NelementsSystem.Core;
using System.Collections;
using System.Drawing;

namespace TalbeRel.NelementsSystem.Presentation
{
	public partial class NelementStructureRepresentation
	{
		public Microsoft.DirectX.Direct3D.Mesh nelementStructureRepresentationMesh;
		/// <summary>
		/// Parent origin plus the offset for this structure number, kept stale after the parent
		/// moves until UpdateStructureLocation runs.
		/// </summary>
		public Vector3 nelementStructureRepresentationOriginLocation;
		public int nelementStructureNumber;
		public NelementsGraphicRepresentation parentNelementsGraphicRepresentation;

		private Microsoft.DirectX.Direct3D.Sprite textSprite;
		private Point nelementStructureNameLocationOnScreen;
		private Material nelementStructureMaterial;
		/// <summary>
		/// Only while this is true does DrawNelementStructure draw the structure's name label.
		/// </summary>
		public bool mouseIsOverThisStructure = false;
		
		public NelementStructureRepresentation (Microsoft.DirectX.Direct3D.Mesh nelementStructureRepresentationMesh,
			int nelementStructureNumber, NelementsGraphicRepresentation parentNelementsGraphicRepresentation)
		{
			this.nelementStructureRepresentationMesh = nelementStructureRepresentationMesh;
			this.nelementStructureNumber = nelementStructureNumber;
			this.parentNelementsGraphicRepresentation = parentNelementsGraphicRepresentation;

			// The parent's origin and device must already be set, which is why the parent
			// constructor assigns them before building structures.
			nelementStructureRepresentationOriginLocation =
				Vector3.Add (parentNelementsGraphicRepresentation.nelementOriginLocation,
				(new NelementStructureRepresentationLocation(nelementStructureNumber)).currentNelementStructureRepresentationLocation);

			SetupNormalNelementStructureColorForTheDrawingDevice();

			textSprite = new Sprite(parentNelementsGraphicRepresentation.nelementsDrawingDevice);
		}

		public void UpdateStructureLocation()
		{
			// Called for every structure by ChangeNelementLocation, so structures follow their
			// nelement.
			nelementStructureRepresentationOriginLocation = Vector3.Add (parentNelementsGraphicRepresentation.nelementOriginLocation,
				(new NelementStructureRepresentationLocation (nelementStructureNumber)).currentNelementStructureRepresentationLocation);
		}

		public void DrawNelementStructure()
		{
			parentNelementsGraphicRepresentation.nelementsDrawingDevice.Material = nelementStructureMaterial;
			// Milliseconds over 500 gives radians, so 1000 ms is 2 rad and one full turn takes
			// about 3142 ms; the negated angle reverses the spin.
			float rotationAngle = Environment.TickCount / 500f;
			// Rotation comes before translation, so the mesh turns about its own centre and is
			// then placed at its origin.
			parentNelementsGraphicRepresentation.nelementsDrawingDevice.Transform.World = Matrix.Multiply(Matrix.RotationYawPitchRoll(-1 * rotationAngle, 0f, 0f), Matrix.Translation(nelementStructureRepresentationOriginLocation));
			nelementStructureRepresentationMesh.DrawSubset(0);

			if (mouseIsOverThisStructure)
			{
				// Fills nelementStructureNameLocationOnScreen, which the DrawText call below
				// reads.
				GetNelementStructureLocationOnScreen ();
				textSprite.Begin (SpriteFlags.AlphaBlend);
				// The label's position is already in screen pixels, so the sprite must not move it.
				textSprite.Transform = Matrix.Identity;
				// GetName maps the stored int back to the enum member's name, giving the label
				// text.
				parentNelementsGraphicRepresentation.textFont.DrawText (textSprite,
					Enum.GetName (typeof(NelementStructures), nelementStructureNumber), nelementStructureNameLocationOnScreen,
					Color.White);
				textSprite.Flush ();
				textSprite.End();
			}
		}

		public void ShowNelementStructureAsSelected()
		{
			// Only Ambient and Emissive change, and SelectNelementStructure resets unselected
			// structures through the normal-color setup.
			nelementStructureMaterial.Ambient = Color.Red;
			nelementStructureMaterial.Emissive = Color.Red;
		}
	}

	public partial class NelementsGraphicRepresentation
	{
		public Mesh nelementMesh;
		public Nelement representedNelement;
		private Material nelementMaterial;
		public Microsoft.DirectX.Direct3D.Font textFont;
		public Vector3 nelementOriginLocation;
		public Device nelementsDrawingDevice;
		public Sprite textSprite;
		private Point nelementNameLocationOnScreen;

		public ArrayList nelementStructureRepresentations;
		public bool mouseIsOverThisStructure;
		public bool nelementRepresentationIsSelected;
		
		public NelementsGraphicRepresentation (Nelement representedNelement,
			Vector3 nelementOriginLocation, Device nelementsDrawingDevice)
		{
			mouseIsOverThisStructure = false;
			nelementRepresentationIsSelected = false;
			this.representedNelement = representedNelement;
			// Structure spheres use radius 0.05, a tenth of this, with the same 18 slices and
			// stacks.
			nelementMesh = Mesh.Sphere(nelementsDrawingDevice, 0.5f, 18, 18);
			this.nelementsDrawingDevice = nelementsDrawingDevice;
			textFont = new Microsoft.DirectX.Direct3D.Font (nelementsDrawingDevice, new System.Drawing.Font ("Arial", 14));
			this.nelementOriginLocation = nelementOriginLocation;
			textSprite = new Sprite(nelementsDrawingDevice);
			
			SetupNormalNelementColorForTheDrawingDevice();

			// Must run after the device and origin assignments above, because each structure
			// constructor reads both from this object.
			SetupNelementStructureRepresentations();
		}

		public void DrawNelement()
		{
			nelementsDrawingDevice.Material = nelementMaterial;
			float rotationAngle = Environment.TickCount / 500f;
			nelementsDrawingDevice.Transform.World = Matrix.Multiply(Matrix.RotationYawPitchRoll(-1 * rotationAngle, 0f, 0f), Matrix.Translation(nelementOriginLocation));
			nelementMesh.DrawSubset(0);

			// Unlike structure labels, the nelement's name is drawn on every pass, not just on
			// hover.
			GetNelementLocationOnScreen ();
			textSprite.Begin (SpriteFlags.AlphaBlend);
			textSprite.Transform = Matrix.Identity;
			textFont.DrawText (textSprite, representedNelement.nelementName, nelementNameLocationOnScreen, Color.White);
			textSprite.Flush ();
			textSprite.End();

			// Drawn after the nelement, each structure overwrites the device Material and World
			// transform with its own.
			foreach (NelementStructureRepresentation currentStructure in nelementStructureRepresentations)
				currentStructure.DrawNelementStructure();
		}

		public void ShowNelementAsSelected()
		{
			nelementMaterial.Ambient = Color.Red;
			nelementMaterial.Emissive = Color.Red;
			// Only the constructor sets this back to false.
			nelementRepresentationIsSelected = true;
		}

		public void ChangeNelementLocation(Vector3 newLocation)
		{
			nelementOriginLocation = newLocation;
			foreach (NelementStructureRepresentation currentStructure in nelementStructureRepresentations)
				currentStructure.UpdateStructureLocation();
		}

		public void SelectNelementStructure(int structureNumber)
		{
			// The matching structure turns red and all others get normal colors, so a number with
			// no match clears every highlight.
			foreach (NelementStructureRepresentation currentStructure in nelementStructureRepresentations)
				if (currentStructure.nelementStructureNumber == structureNumber)
					currentStructure.ShowNelementStructureAsSelected ();
				else
					currentStructure.SetupNormalNelementStructureColorForTheDrawingDevice ();
		}

		private void SetupNelementStructureRepresentations()
		{
			nelementStructureRepresentations = new ArrayList ();
			// Unboxing each value as int requires the enum's underlying type to be int.
			foreach (int val in Enum.GetValues(typeof(NelementStructures)))
				nelementStructureRepresentations.Add(new NelementStructureRepresentation (Mesh.Sphere (nelementsDrawingDevice, 0.05f, 18, 18), val, this));
			// Drops the structure for the enum's last value in GetValues order; an empty enum
			// makes the index -1 and RemoveAt throws.
			nelementStructureRepresentations.RemoveAt (nelementStructureRepresentations.Count - 1);
		}
	}
	
	public partial class AddNelementIcon
	{
		public Mesh addNelementIconMesh;
		public Vector3 iconOriginLocation;
		private Device iconDrawingDevice;
		private Material iconMaterial;
		
		public AddNelementIcon (Vector3 iconOriginLocation, Device iconDrawingDevice)
		{
			addNelementIconMesh = Mesh.Sphere(iconDrawingDevice, 0.5f, 18, 18);
			this.iconDrawingDevice = iconDrawingDevice;
			this.iconOriginLocation = iconOriginLocation;
			// Must run before DrawIcon, which assigns iconMaterial to the device.
			SetupMaterial ();
		}

		public void DrawIcon()
		{
			iconDrawingDevice.Material = iconMaterial;
			float rotationAngle = Environment.TickCount / 500f;
			// Uses the same tick-based angle as the nelements, so the icon spins in step with
			// them.
			iconDrawingDevice.Transform.World = Matrix.Multiply(Matrix.RotationYawPitchRoll(-1 * rotationAngle, 0f, 0f), Matrix.Translation(iconOriginLocation));
			addNelementIconMesh.DrawSubset(0);
		}
	}
}
