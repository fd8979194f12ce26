/*
 * Describes a stretch of text by start position and length, both kept as given.
 */
using System;


namespace ElbeRix.Flow.Connector.Database
{
    internal class Span
    {
        public Span(int start, int length)
        {
            Start = start;
            Length = length;
        }

        public int Start { get; private set; }

        public int Length { get; private set; }
    }
}
