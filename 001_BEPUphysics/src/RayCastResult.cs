namespace BEPUphysics
{
    /// <summary>
    /// What Space.RayCast gives back beside whether the ray hit; the game reads nothing of it.
    /// </summary>
    public struct RayCastResult
    {
    }
}
