/*
 * Decompresses a Deflate-style stream into another stream. Copy pulls 4 KB chunks from an Inflater
 * and writes each one out until Read returns 0. The Inflater reads block headers and bodies
 * through a BitReader, which hands out bits least-significant first. Each byte it produces is also
 * written to an OutputWindow ring buffer, from which back-references are copied. State survives
 * between Read calls, so a block or a partly copied match resumes where the caller's buffer filled
 * up.
 */
using System;
using System.IO;

internal sealed class DeflateHelper
{
    /// <summary>
    /// Copy one stream into another.
    /// </summary>
    /// <param name="input">Compressed input stream.</param>
    /// <param name="output">Output stream.</param>
    public static void Copy(Stream input, Stream output)
    {
        // Read returns 0 only once the final block has ended and the next header fetch reports end
        // of stream, so this loop drains the whole input.
        byte[] buffer = new byte[4096];
        Inflater inflater = new Inflater(input);

        while (true)
        {
            int count = inflater.Read(buffer, 0, buffer.Length);
            if (count <= 0)
            {
                break;
            }
            else
            {
                output.Write(buffer, 0, count);
            }
        }
    }

    /// <summary>
    /// Pulls decompressed bytes on demand. blockType, storedRemaining, matchRemaining and blockDone
    /// together record how far into the current block decoding has gone.
    /// </summary>
    public sealed class Inflater
    {
        private BitReader reader;

        private BlockTables tables;

        private bool finalBlock;

        /// <summary>
        /// Bytes still to copy from the current stored block.
        /// </summary>
        private int storedRemaining;

        private long blockStart;

        private long blockEnd;

        private bool endOfStream;

        /// <summary>
        /// Bytes of the current back-reference not yet copied; a match cut short by a full caller
        /// buffer is finished on the next ReadBlock.
        /// </summary>
        private int matchRemaining;

        /// <summary>
        /// Set once the end-of-block symbol 256 is decoded. Stored blocks set it at the header, so
        /// the coded-block branch never runs for them.
        /// </summary>
        private bool blockDone;

        /// <summary>
        /// Holds recent output so that match distances can refer back into it; ReadBlock rejects
        /// any distance larger than this size.
        /// </summary>
        private OutputWindow window = new OutputWindow(32769);

        /// <summary>
        /// -1 means no block is active and Read must parse a header before decoding.
        /// </summary>
        private int blockType = -1;

        private int matchDistance = -1;

        /// <summary>Construct reader.</summary>
        /// <param name="stream">Input stream.</param>
        public Inflater(Stream stream)
        {
            this.reader = new BitReader(stream);
        }

        /// <summary>Read data into buffer.</summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            // Once endOfStream is set, every later call returns 0 without touching the reader.
            if (count == 0 || this.endOfStream)
            {
                return 0;
            }

            int total = 0;
            while (total < count)
            {
                // ReadBlockHeader returns false only after the final block has been consumed,
                // which ends the stream.
                while (this.blockType < 0 && !this.endOfStream)
                {
                    this.endOfStream = !this.ReadBlockHeader();
                }

                if (this.endOfStream)
                {
                    break;
                }

                int read = this.ReadBlock(buffer, offset + total, count - total);
                if (read > 0)
                {
                    total += read;
                }
                else
                {
                    // A zero-length result means the current block is exhausted, so the next pass
                    // of the loop parses the following header.
                    this.blockType = -1;
                }
            }

            return total;
        }

        private bool ReadBlockHeader()
        {
            if (this.finalBlock)
            {
                return false;
            }

            // Marks the bit offset where this block's header begins; blockEnd is updated after the
            // header and after each ReadBlock.
            this.blockStart = this.reader.bitPosition;
            this.finalBlock = this.reader.ReadBits(1) > 0;
            this.blockType = this.reader.ReadBits(3);

            // Type 5 is handled as a stored block: the bit buffer is dropped to a byte boundary
            // and a 16-bit length, XORed with a fixed constant, follows.
            if (this.blockType == 5)
            {
                this.reader.AlignToByte();
                this.storedRemaining = this.reader.ReadBits(16) ^ 21740;
                this.tables = null;
                this.blockDone = true;
            }
            else if (this.blockType == 2)
            {
                this.storedRemaining = 0;
                // Type 2 uses the shared fixed literal/length and distance trees, so no table data
                // follows the header.
                this.tables = DeflateTables.Fixed;
                this.blockDone = false;
            }
            else if (this.blockType == 6)
            {
                TableEntry[] literalLengths;
                TableEntry[] distances;
                // Type 6 carries its own code lengths, read here and turned into trees for this
                // block only.
                this.ReadDynamicTables(this.reader, out literalLengths, out distances);
                this.storedRemaining = 0;
                this.tables = DeflateTables.CreateBlockTables(literalLengths, distances);
                this.blockDone = false;
            }

            this.blockEnd = this.reader.bitPosition;
            return true;
        }

        /// <summary>Read data of the current block into buffer.</summary>
        /// <param name="buffer">Buffer to read it in.</param>
        /// <param name="offset">Index in buffer.</param>
        /// <param name="count">Length to copy.</param>
        private int ReadBlock(byte[] buffer, int offset, int count)
        {
            int start = offset;

            // Stored bytes are read straight from the stream into the caller's buffer, then copied
            // into the window so later matches can refer to them.
            if (this.blockType == 5)
            {
                if (this.storedRemaining > 0)
                {
                    int length = Math.Min(count, this.storedRemaining);
                    long before = this.reader.bitPosition;
                    this.reader.ReadBytes(buffer, offset, length);
                    // The byte count is taken from the position change so that a short stream read
                    // only counts, and subtracts, the bytes that actually arrived.
                    length = (int)((this.reader.bitPosition - before) >> 3);
                    this.window.Write(buffer, offset, length);
                    this.storedRemaining -= length;
                    count -= length;
                    offset += length;
                }
            }
            else if (!this.blockDone)
            {
                if (this.matchRemaining > 0)
                {
                    // Finishes a match that the previous call could not fit, before any new symbol
                    // is decoded.
                    this.CopyMatch(buffer, ref offset, ref count);
                }

                while (count > 0)
                {
                    int symbol = DecodeSymbol(this.reader, this.tables.LiteralLengths);
                    // Symbol 256 ends the block. With blockDone set, the next ReadBlock returns 0
                    // and Read moves on to the next header.
                    this.blockDone = symbol == 256;
                    if (this.blockDone)
                    {
                        break;
                    }

                    if (symbol < 256)
                    {
                        buffer[offset++] = (byte)symbol;
                        this.window.WriteByte((byte)symbol);
                        count--;
                    }
                    else if (symbol <= 285)
                    {
                        // Symbols 257 to 285 encode a match: the length comes from the length
                        // table plus extra bits, and the distance code follows it.
                        int length = ReadCodeValue(this.reader, symbol);
                        this.matchDistance = DecodeDistance(this.reader, this.tables.Distances);
                        // The distance must point inside the window; 0 or anything above
                        // windowSize throws InvalidDataException.
                        if (this.matchDistance < 1 || this.matchDistance > this.window.windowSize)
                        {
                            throw new InvalidDataException("Invalid match distance.");
                        }

                        this.matchRemaining = length;
                        this.CopyMatch(buffer, ref offset, ref count);
                    }
                }
            }

            this.blockEnd = this.reader.bitPosition;
            return offset - start;
        }

        /// <summary>Copy old data to buffer.</summary>
        /// <param name="buffer">Buffer to store in.</param>
        /// <param name="offset">Index in buffer.</param>
        /// <param name="count">Length to copy.</param>
        private void CopyMatch(byte[] buffer, ref int offset, ref int count)
        {
            // The pattern is at most distance bytes long. For distance 3 and length 7 it is abc,
            // and the loop writes abc, abc and then a, giving abcabca. This is how an overlapping
            // match repeats its own output.
            int length = Math.Min(this.matchRemaining, count);
            byte[] pattern = this.window.CopyLast(this.matchDistance, Math.Min(length, this.matchDistance));
            count -= length;
            // Any part of the match beyond count stays in matchRemaining. On resumption CopyLast
            // reads from the updated window, so the repetition carries on correctly.
            this.matchRemaining -= length;

            while (length > pattern.Length)
            {
                Array.Copy(pattern, 0, buffer, offset, pattern.Length);
                offset += pattern.Length;
                length -= pattern.Length;
                // The window is fed as the pattern is copied, so its contents always match
                // everything already handed to the caller.
                this.window.Write(pattern, 0, pattern.Length);
            }

            Array.Copy(pattern, 0, buffer, offset, length);
            offset += length;
            this.window.Write(pattern, 0, length);
        }

        /// <summary>Skip bytes.</summary>
        /// <param name="count">Length to skip.</param>
        /// <returns><c>false</c> if the end was reached first.</returns>
        public bool Skip(int count)
        {
            // Decompresses into a scratch buffer and throws the bytes away. Returns false when the
            // stream ends before count bytes have been produced.
            byte[] buffer = new byte[1024];
            while (count > 0)
            {
                int read;
                if ((read = this.Read(buffer, 0, Math.Min(1024, count))) > 0)
                {
                    count -= read;
                }
                else
                {
                    break;
                }
            }

            return count <= 0;
        }

        /// <summary>Read until the end of the stream.</summary>
        public void DrainAll()
        {
            byte[] buffer = new byte[1024];
            // Loops until Read returns 0, which means the final block has been fully consumed.
            while (this.Read(buffer, 0, 1024) > 0)
            {
            }
        }

        private static int DecodeSymbol(BitReader reader, HuffmanTree node)
        {
            // Walks the tree one bit per level, with a 1 bit taking the One branch, until it
            // reaches a leaf holding the symbol.
            while (node != null && !node.IsLeaf)
            {
                node = reader.ReadBits(1) > 0 ? node.One : node.Zero;
            }

            return node.Symbol;
        }

        private static int ReadCodeValue(BitReader reader, int code)
        {
            int baseValue;
            int extraBits;
            // GetLengthBase maps a length code to its base value and extra-bit count, and the
            // extra bits are added as an unsigned offset.
            DeflateTables.GetLengthBase(code, out baseValue, out extraBits);
            if (extraBits > 0)
            {
                return baseValue + reader.ReadBits(extraBits);
            }
            else
            {
                return baseValue;
            }
        }

        /// <summary>Code: Distance.</summary>
        private static int DecodeDistance(BitReader reader, HuffmanTree tree)
        {
            int symbol = DecodeSymbol(reader, tree);
            // Indexes the distance base and extra-bit tables by the decoded distance code, the
            // same base-plus-extra scheme used for lengths.
            int distance = DeflateTables.DistanceBase[symbol];
            int extraBits = DeflateTables.DistanceExtra[symbol];
            if (extraBits <= 0)
            {
                return distance;
            }

            return distance + reader.ReadBits(extraBits);
        }

        /// <summary>Code: Level.</summary>
        private void ReadDynamicTables(BitReader reader, out TableEntry[] literalLengths, out TableEntry[] distances)
        {
            // The header counts are stored minus their minimum. Five bits of 29 give 286
            // literal/length codes, and four bits of 15 give 19 code-length codes.
            int literalCount = reader.ReadBits(5) + 257;
            int distanceCount = reader.ReadBits(5) + 1;
            int codeLengthCount = reader.ReadBits(4) + 4;
            int[] order = DeflateTables.CodeLengthOrder;
            int[] codeLengthLengths = new int[19];

            for (int index = 0; index < codeLengthCount; index++)
            {
                // Code-length code lengths arrive in the permuted order from DeflateTables.CodeLengthOrder;
                // entries that are not read remain 0.
                codeLengthLengths[order[index]] = reader.ReadBits(3);
            }

            HuffmanTree codeLengthTree = DeflateTables.BuildTree(DeflateTables.CreateEntries(codeLengthLengths));
            // Literal and distance lengths are decoded as one sequence, so a repeat run can cross
            // from the literal part into the distance part.
            int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);

            literalLengths = new TableEntry[literalCount];
            for (int index = 0; index < literalCount; index++)
            {
                literalLengths[index].Length = lengths[index];
            }

            // Codes are assigned from the lengths alone, so the encoder only needs to send
            // lengths.
            DeflateTables.AssignCodes(literalLengths);

            distances = new TableEntry[distanceCount];
            for (int index = 0; index < distanceCount; index++)
            {
                distances[index].Length = lengths[index + literalCount];
            }

            DeflateTables.AssignCodes(distances);
        }

        private static int[] ReadCodeLengths(BitReader reader, HuffmanTree tree, int count)
        {
            int[] lengths = new int[count];

            for (int index = 0; index < count; index++)
            {
                // Symbols 0 to 15 are literal code lengths; 16, 17 and 18 are run-length
                // instructions.
                int symbol = DecodeSymbol(reader, tree);
                if (symbol < 16)
                {
                    lengths[index] = symbol;
                }
                else if (symbol == 16)
                {
                    // Symbol 16 repeats the previous length 3 to 6 times. It cannot come first,
                    // and it cannot run past count, or InvalidDataException is thrown.
                    int repeat = reader.ReadBits(2) + 3;
                    if (index == 0 || index + repeat > count)
                    {
                        throw new InvalidDataException("Invalid code length repeat.");
                    }

                    for (int offset = 0; offset < repeat; offset++)
                    {
                        lengths[index + offset] = lengths[index - 1];
                    }

                    // Subtracting one makes up for the loop's own increment, so the next index
                    // after a run of 4 starting at 10 is 14.
                    index += repeat - 1;
                }
                else if (symbol == 17)
                {
                    // Symbol 17 skips 3 to 10 entries, which stay 0 because new int arrays start
                    // zeroed.
                    int repeat = reader.ReadBits(3) + 3;
                    index += repeat - 1;
                }
                else if (symbol == 18)
                {
                    // Symbol 18 skips 11 to 138 entries, leaving them 0 as well.
                    int repeat = reader.ReadBits(7) + 11;
                    index += repeat - 1;
                }
            }

            return lengths;
        }
    }

    /// <summary>
    /// Serves bits least-significant first from a 32-bit buffer, keeping bitPosition as the count
    /// of bits consumed.
    /// </summary>
    private sealed class BitReader
    {
        private uint bitBuffer;
        private int bitsUsed;
        private int bitsLoaded;
        private Stream stream;
        internal long bitPosition;

        internal BitReader(Stream stream)
        {
            this.stream = stream;
        }

        internal int ReadBits(int count)
        {
            this.bitPosition += count;

            // Only as many whole bytes are loaded as the request needs. After each call fewer than
            // 8 unread bits remain buffered.
            int missing = count - (this.bitsLoaded - this.bitsUsed);
            while (missing > 0)
            {
                // At end of stream ReadByte gives -1, and the checked cast to uint then throws
                // OverflowException.
                this.bitBuffer |= checked((uint)this.stream.ReadByte()) << this.bitsLoaded;
                this.bitsLoaded += 8;
                missing -= 8;
            }

            // Example: with 8 bits loaded, 5 used and a request for 6, one byte is loaded at shift
            // 8, and the value is bits 5 to 10 of the buffer.
            int value = (int)(this.bitBuffer >> this.bitsUsed) & ((1 << count) - 1);
            this.bitsUsed += count;
            if (this.bitsLoaded == this.bitsUsed)
            {
                this.bitsLoaded = this.bitsUsed = 0;
                this.bitBuffer = 0U;
            }
            else if (this.bitsUsed > 7)
            {
                this.bitBuffer >>= this.bitsUsed;
                this.bitsLoaded -= this.bitsUsed;
                this.bitsUsed = 0;
            }

            return value;
        }

        /// <summary>
        /// Drops the fewer than 8 unread bits of the current byte and counts them as consumed, so
        /// bitPosition lands on a byte boundary and ReadBytes can read the stream directly.
        /// </summary>
        internal void AlignToByte()
        {
            if (this.bitsLoaded != this.bitsUsed)
            {
                this.bitPosition += this.bitsLoaded - this.bitsUsed;
            }

            this.bitsLoaded = this.bitsUsed = 0;
            this.bitBuffer = 0U;
        }

        internal void ReadBytes(byte[] buffer, int offset, int count)
        {
            int read = this.stream.Read(buffer, offset, count);
            // Position grows by the bytes actually read, which may be fewer than requested;
            // ReadBlock uses the position change to count the bytes it writes to the window.
            this.bitPosition += read << 3;
        }
    }

    /// <summary>
    /// Ring buffer of the most recent output. position is the next write index, and the byte
    /// distance back lies that many slots before it.
    /// </summary>
    private sealed class OutputWindow
    {
        private byte[] buffer;

        private int position;

        internal int windowSize;

        internal long totalWritten;

        internal OutputWindow(int size)
        {
            this.windowSize = size;
            this.buffer = new byte[size];
        }

        internal void WriteByte(byte value)
        {
            this.buffer[this.position++] = value;
            if (this.position >= this.windowSize)
            {
                this.position = 0;
            }

            this.totalWritten++;
        }

        /// <summary>Add data to the window.</summary>
        /// <param name="data">Source data.</param>
        /// <param name="offset">Index in data.</param>
        /// <param name="count">Length to add.</param>
        internal void Write(byte[] data, int offset, int count)
        {
            this.totalWritten += count;

            // A write at least as large as the window keeps only its last windowSize bytes, stored
            // from index 0.
            if (count >= this.windowSize)
            {
                Array.Copy(data, offset + count - this.windowSize, this.buffer, 0, this.windowSize);
                this.position = 0;
                return;
            }

            if (this.position + count > this.windowSize)
            {
                // Example: with size 10, position 8 and count 5, two bytes go to slots 8 and 9,
                // the remaining three go to slots 0 to 2, and position becomes 3.
                int first = this.windowSize - this.position;
                int rest = this.position + count - this.windowSize;
                Array.Copy(data, offset, this.buffer, this.position, first);
                Array.Copy(data, offset + first, this.buffer, 0, rest);
                this.position = rest;
                return;
            }

            Array.Copy(data, offset, this.buffer, this.position, count);
            this.position += count;
            if (this.position == this.windowSize)
            {
                this.position = 0;
            }
        }

        internal byte[] CopyLast(int distance, int length)
        {
            byte[] result = new byte[length];

            // The source starts before index 0, so it begins tail bytes before the end of the
            // array. For example, with position 2 and distance 5, it starts three slots from the
            // end and wraps to slot 0 when length is greater than 3.
            if (this.position < distance)
            {
                int tail = distance - this.position;
                if (tail < length)
                {
                    Array.Copy(this.buffer, this.windowSize - tail, result, 0, tail);
                    Array.Copy(this.buffer, 0, result, tail, length - tail);
                }
                else
                {
                    Array.Copy(this.buffer, this.windowSize - tail, result, 0, length);
                }
            }
            else
            {
                // No wrap is needed: the source starts distance bytes behind position. length
                // never exceeds distance here, so the copy ends at or before position.
                Array.Copy(this.buffer, this.position - distance, result, 0, length);
            }

            return result;
        }
    }
}
