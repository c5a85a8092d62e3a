using Microsoft.DirectX;

namespace TalbeRel.NelementsSystem.Presentation
{
    /// <summary>
    /// Holds one structure representation location.
    /// </summary>
    public struct NelementStructureRepresentationLocation
    {
        public Vector3 currentNelementStructureRepresentationLocation;
    }
}
