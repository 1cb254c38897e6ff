/*
 * A class with no members or state; an instance carries only its type.
 */
namespace BEPUphysics.DeactivationManagement
{
    public class SimulationIsland
    {
    }
}
