/*
 * Declares a connection that exposes a SimulationIsland through a read-only property.
 */
using System.Runtime.CompilerServices;
using BEPUphysics.Entities;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using BEPUphysics.DataStructures;
namespace BEPUphysics.DeactivationManagement
{
    public class SimulationIslandConnection
    {
        /// <summary>
        /// Get-only auto-property, so it can be set only by a constructor or initializer.
        /// </summary>
        public SimulationIsland SimulationIsland {
            get;
        }
    }
}
