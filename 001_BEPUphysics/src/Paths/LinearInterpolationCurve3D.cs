using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Paths
{
    /// <summary>
    /// What a curve does with a time before its first or after its last control point.
    /// </summary>
    public enum CurveEndpointBehavior
    {
        /// <summary>Runs back the way it came, and so back and forth.</summary>
        Mirror
    }

    /// <summary>
    /// Straight lines between control points, keyed by time.
    /// </summary>
    public class LinearInterpolationCurve3D : Path<Vector3>
    {
        public readonly SortedList<double, Vector3> ControlPoints = new SortedList<double, Vector3>();
        public CurveEndpointBehavior PreLoop;
        public CurveEndpointBehavior PostLoop;

        public override Vector3 Evaluate(double time)
        {
            IList<double> times = ControlPoints.Keys;
            IList<Vector3> values = ControlPoints.Values;
            double first = times[0], last = times[times.Count - 1], span = last - first;
            if (span <= 0)
                return values[0];
            if (time < first)
                time = MapOutside(first - time, span, true, first, last);
            else if (time > last)
                time = MapOutside(time - last, span, false, first, last);
            int segment = 0;
            while (segment < times.Count - 2 && time > times[segment + 1])
                segment++;
            double length = times[segment + 1] - times[segment];
            float amount = length <= 0 ? 0 : (float)((time - times[segment]) / length);
            return Vector3.Lerp(values[segment], values[segment + 1], amount);
        }

        /// <summary>
        /// Brings a time that lies 'beyond' past one end of the curve back within it, running
        /// back the way it came.
        /// </summary>
        static double MapOutside(double beyond, double span, bool beforeStart, double first, double last)
        {
            double bounce = beyond % (2 * span);
            double offset = bounce <= span ? bounce : 2 * span - bounce;
            return beforeStart ? first + offset : last - offset;
        }
    }
}
