/*
 * Defines a generic tree restricted to items that own bounding boxes, whose abstract nodes expose
 * two children: ChildA through an indexer and ChildB through a method.
 */
using BEPUphysics.BroadPhaseSystems;
using Microsoft.Xna.Framework;
using System.Runtime.CompilerServices;
using BEPUphysics.NarrowPhaseSystems.Pairs;
namespace BEPUphysics.DataStructures
{
    public class BoundingBoxTree<T> where T : IBoundingBoxOwner
    {
        internal abstract class Node
        {
            /// <summary>
            /// IndexerName gives this indexer the metadata name ChildA in place of the default
            /// Item.
            /// </summary>
            [IndexerName("ChildA")]
            internal abstract MobileMeshMobileMeshPairHandler this[long i] {
                get;
            }

            /// <summary>
            /// SpecialName flags this method in metadata the way property accessors are flagged.
            /// </summary>
            [SpecialName]
            internal abstract MobileMeshMobileMeshPairHandler get_ChildB(long p0);
        }
    }
}
