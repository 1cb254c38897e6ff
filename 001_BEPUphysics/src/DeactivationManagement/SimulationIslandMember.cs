/*
 * Declares the public SimulationIslandMember class, which has no members of its own.
 */
using System.Runtime.CompilerServices;
using BEPUphysics.Entities;
using BEPUphysics.NarrowPhaseSystems.Pairs;
namespace BEPUphysics.DeactivationManagement
{
    public class SimulationIslandMember
    {
    }
}
