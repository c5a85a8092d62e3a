// Does the viewer's part for the drawing classes of 003: loads a tree, lays it out and draws one
// frame on the stand-in device.
using System;
using System.Collections;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TalbeRel.NelementsSystem.Core;
using TalbeRel.NelementsSystem.Presentation;

namespace TalbeRel.NelementsSystem.Example
{
	public class NelementsExample
	{
		private static void Main(string[] args)
		{
			Device device = new Device();
			// The camera at (0, 2, -15) looks at (0, 1, 0) with a 45-degree field of view and an
			// 800/600 aspect; Project reads these for each name label.
			device.Viewport = new Viewport { Width = 800, Height = 600 };
			device.Transform.View = Matrix.LookAtLH(new Vector3(0, 2, -15), new Vector3(0, 1, 0), new Vector3(0, 1, 0));
			device.Transform.Projection = Matrix.PerspectiveFovLH((float)Math.PI / 4, 800f / 600f, 1f, 100f);

			// LoadFromXml creates "<name>.xml" when it is missing.
			Nelement root = new Nelement(args[0]);
			// With no argument, args[0] throws before anything is drawn; an argument Car gives a
			// root named Car read from Car.xml.
			root.LoadFromXml(args[0] + ".xml");
			Console.Write(root);

			// Per LayoutTests, scene 1 has 7 positions.
			NelementLocationsInformationProvider scene = new NelementLocationsInformationProvider(1);
			ArrayList shownNelements = new ArrayList();
			shownNelements.Add(new NelementsGraphicRepresentation(root, scene.CurrentNelementLocation, device));
			// Structure lists may be null and are skipped; one running Count numbers children from
			// every structure. At Count 7 the check still passes and adds position 7, so at most
			// the root plus seven children are shown.
			foreach (ArrayList structure in root.structures)
				if (structure != null)
					foreach (Nelement child in structure)
						if (shownNelements.Count <= scene.MaximumAvailablePositionsInScene)
							shownNelements.Add(new NelementsGraphicRepresentation(child, scene.GetNelementLocationInfoWithinScene(shownNelements.Count), device));
			AddNelementIcon icon = new AddNelementIcon(scene.AddNelementIconLocation, device);

			if (shownNelements.Count > 1)
			{
				// Index 1 is the first child shown; it is painted as selected and its inside
				// structure is selected.
				NelementsGraphicRepresentation firstNelement = (NelementsGraphicRepresentation)shownNelements[1];
				firstNelement.ShowNelementAsSelected();
				firstNelement.SelectNelementStructure((int)NelementStructures.inside);
			}
			// Index 0 always exists, because the root is added before the loop.
			NelementsGraphicRepresentation rootNelement = (NelementsGraphicRepresentation)shownNelements[0];
			((NelementStructureRepresentation)rootNelement.nelementStructureRepresentations[0]).mouseIsOverThisStructure = true;

			foreach (NelementsGraphicRepresentation shownNelement in shownNelements)
				shownNelement.DrawNelement();
			// The icon is drawn last, after every entry.
			icon.DrawIcon();
		}
	}
}
