internal sealed class HuffmanTree
{
    internal bool IsLeaf;

    internal HuffmanTree One;

    internal HuffmanTree Zero;

    internal int Symbol;
}

internal struct TableEntry
{
    internal int Length;

    internal int Code;
}

internal sealed class BlockTables
{
    internal HuffmanTree LiteralLengths;

    internal HuffmanTree Distances;
}

internal static class DeflateTables
{
    private static readonly int[] lengthBase = { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };

    private static readonly int[] lengthExtra = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };

    internal static readonly int[] DistanceBase = { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };

    internal static readonly int[] DistanceExtra = { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };

    internal static readonly int[] CodeLengthOrder = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

    internal static readonly BlockTables Fixed = CreateFixedTables();

    private static BlockTables CreateFixedTables()
    {
        int[] literalLengths = new int[288];
        for (int i = 0; i < 288; i++)
        {
            literalLengths[i] = i < 144 ? 8 : i < 256 ? 9 : i < 280 ? 7 : 8;
        }

        int[] distanceLengths = new int[30];
        for (int i = 0; i < 30; i++)
        {
            distanceLengths[i] = 5;
        }

        return CreateBlockTables(CreateEntries(literalLengths), CreateEntries(distanceLengths));
    }

    internal static BlockTables CreateBlockTables(TableEntry[] literalLengths, TableEntry[] distances)
    {
        return new BlockTables { LiteralLengths = BuildTree(literalLengths), Distances = BuildTree(distances) };
    }

    internal static void GetLengthBase(int lengthSymbol, out int baseValue, out int extraBits)
    {
        baseValue = lengthBase[lengthSymbol - 257];
        extraBits = lengthExtra[lengthSymbol - 257];
    }

    internal static TableEntry[] CreateEntries(int[] lengths)
    {
        TableEntry[] entries = new TableEntry[lengths.Length];
        for (int i = 0; i < lengths.Length; i++)
        {
            entries[i].Length = lengths[i];
        }

        AssignCodes(entries);
        return entries;
    }

    /// <summary>
    /// Assigns canonical codes from the code lengths.
    /// </summary>
    internal static void AssignCodes(TableEntry[] entries)
    {
        int[] lengthCount = new int[16];
        foreach (TableEntry entry in entries)
        {
            lengthCount[entry.Length]++;
        }

        lengthCount[0] = 0;
        int[] nextCode = new int[16];
        int code = 0;
        for (int bits = 1; bits < 16; bits++)
        {
            code = (code + lengthCount[bits - 1]) << 1;
            nextCode[bits] = code;
        }

        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i].Length != 0)
            {
                entries[i].Code = nextCode[entries[i].Length]++;
            }
        }
    }

    internal static HuffmanTree BuildTree(TableEntry[] entries)
    {
        HuffmanTree root = new HuffmanTree();
        for (int symbol = 0; symbol < entries.Length; symbol++)
        {
            int length = entries[symbol].Length;
            if (length == 0)
            {
                continue;
            }

            HuffmanTree node = root;
            for (int bit = length - 1; bit >= 0; bit--)
            {
                if (((entries[symbol].Code >> bit) & 1) != 0)
                {
                    node = node.One ?? (node.One = new HuffmanTree());
                }
                else
                {
                    node = node.Zero ?? (node.Zero = new HuffmanTree());
                }
            }

            node.IsLeaf = true;
            node.Symbol = symbol;
        }

        return root;
    }
}
