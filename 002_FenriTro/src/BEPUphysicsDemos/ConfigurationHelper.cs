using BEPUphysics;

namespace BEPUphysicsDemos
{
    /// <summary>
    /// More solver passes settle contacts more firmly, at a higher cost per step.
    /// </summary>
    public static class ConfigurationHelper
    {
        public static void ApplyHighStabilitySettings(Space space)
        {
            space.Solver.IterationLimit = 15;
        }

        public static void ApplyMediumHighStabilitySettings(Space space)
        {
            space.Solver.IterationLimit = 10;
        }
    }
}
