using System;
using System.Collections.Generic;
using UnityEngine;

namespace GenericArithmatic
{
    /// <summary>
    /// Average of the values added in the last seconds, each stamped with Time.time when added. T
    /// is a numeric type (float, int, double ...).
    /// </summary>
    public class MovingAverage<T> where T : struct, IConvertible
    {
        private readonly List<T> values = new List<T>();
        private readonly List<float> times = new List<float>();

        public void AddValue(T value)
        {
            values.Add(value);
            times.Add(Time.time);
        }

        /// <summary>
        /// Average of the values added within the last seconds (a value added this frame counts).
        /// Older values are dropped, so later calls can't reach further back. With no value in the
        /// window the result is 0.
        /// </summary>
        public T AverageValue(float seconds)
        {
            float oldest = Time.time - seconds;
            int firstInWindow = 0;
            while (firstInWindow < times.Count && times[firstInWindow] < oldest)
            {
                firstInWindow++;
            }
            values.RemoveRange(0, firstInWindow);
            times.RemoveRange(0, firstInWindow);

            if (values.Count == 0)
            {
                return default(T);
            }

            double sum = 0;
            for (int i = 0; i < values.Count; i++)
            {
                sum += values[i].ToDouble(null);
            }
            return (T)Convert.ChangeType(sum / values.Count, typeof(T));
        }
    }
}
