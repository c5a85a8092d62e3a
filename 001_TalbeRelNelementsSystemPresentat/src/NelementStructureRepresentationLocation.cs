using Microsoft.DirectX;

namespace TalbeRel.NelementsSystem.Presentation
{
    /// <summary>
    /// Holds one structure representation location.
    /// </summary>
    public struct NelementStructureRepresentationLocation
    {
        public Vector3 currentNelementStructureRepresentationLocation;

        /// <summary>
        /// Structure numbers run from 0 to 89 (NelementStructures.totalNumberOfStructures), so each
        /// gets its own angle on a ring of radius 0.6 around the entry's sphere of radius 0.5.
        /// </summary>
        public NelementStructureRepresentationLocation(int nelementStructureNumber)
        {
            double angle = nelementStructureNumber * 2 * System.Math.PI / 90;
            currentNelementStructureRepresentationLocation = new Vector3(0.6f * (float)System.Math.Cos(angle), 0.6f * (float)System.Math.Sin(angle), 0);
        }
    }
}
