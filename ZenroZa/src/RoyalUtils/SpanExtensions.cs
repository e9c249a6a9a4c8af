using System;

namespace RoyalUtils
{
    public static class SpanExtensions
    {
        public static LineSplitEnumerator LineSplit(this ReadOnlySpan<char> text) => new LineSplitEnumerator(text);

        /// <summary>
        /// Walks the lines of a text without copying it; "\r\n", "\n" and "\r" end a line.
        /// </summary>
        public ref struct LineSplitEnumerator
        {
            ReadOnlySpan<char> _rest;
            bool _done;

            public LineSplitEnumerator(ReadOnlySpan<char> text)
            {
                _rest = text;
                _done = false;
                Current = default;
            }

            public ReadOnlySpan<char> Current { get; private set; }

            public LineSplitEnumerator GetEnumerator() => this;

            public bool MoveNext()
            {
                if (_done)
                    return false;

                int index = _rest.IndexOfAny('\r', '\n');
                if (index < 0)
                {
                    Current = _rest;
                    _done = true;
                    return true;
                }

                Current = _rest.Slice(0, index);
                int next = _rest[index] == '\r' && index + 1 < _rest.Length && _rest[index + 1] == '\n' ? index + 2 : index + 1;
                _rest = _rest.Slice(next);
                return true;
            }
        }
    }
}
