/*
 * A generic interval over comparable values, with both ends inclusive.
 */
using System;

namespace SytaTro
{
    public struct Range<T>
        where T : IComparable<T>
    {
        public Range(T start, T end)
        {
            Start = start;
            End = end;
        }

        public T Start { get; }

        public T End { get; }

        public Boolean Includes(T value)
        {
            return (Start.CompareTo(value) <= 0) && (End.CompareTo(value) >= 0);
        }

        /// <summary>
        /// True when the given range lies wholly inside this one; equal ranges include each other.
        /// </summary>
        public Boolean Includes(Range<T> range)
        {
            return (Start.CompareTo(range.Start) <= 0) && (End.CompareTo(range.End) >= 0);
        }
    }
}
