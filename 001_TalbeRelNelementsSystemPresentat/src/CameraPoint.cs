/*
 * Holds one Vector3 camera point, and an enum numbering camera position, target and up
 * orientation.
 */
using Microsoft.DirectX;

namespace TalbeRel.NelementsSystem.Presentation
{
    public struct CameraPoint
    {
        public Vector3 currentCameraPoint;
    }
    public enum CameraPoints
    {
        DefaultCameraPosition = 0,
        DefaultCameraTarget = 1,
        StandardCameraUpOrientation = 2
    }
}
