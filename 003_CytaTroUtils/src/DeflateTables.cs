internal sealed class HuffmanTree
{
    internal bool a;

    internal HuffmanTree b;

    internal HuffmanTree m;

    internal int l;
}

internal struct TableEntry
{
    internal int l;

    internal int c;
}

internal sealed class BlockTables
{
    internal HuffmanTree a;

    internal HuffmanTree l;
}

internal static class DeflateTables
{
    private static readonly int[] lengthBase = { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };

    private static readonly int[] lengthExtra = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };

    internal static readonly int[] j = { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };

    internal static readonly int[] k = { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };

    internal static readonly int[] g = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

    internal static readonly BlockTables f = CreateFixedTables();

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

        return a(a(literalLengths), a(distanceLengths));
    }

    internal static BlockTables a(TableEntry[] literalLengths, TableEntry[] distances)
    {
        return new BlockTables { a = et(literalLengths), l = et(distances) };
    }

    internal static void a(int lengthSymbol, out int baseValue, out int extraBits)
    {
        baseValue = lengthBase[lengthSymbol - 257];
        extraBits = lengthExtra[lengthSymbol - 257];
    }

    internal static TableEntry[] a(int[] lengths)
    {
        TableEntry[] entries = new TableEntry[lengths.Length];
        for (int i = 0; i < lengths.Length; i++)
        {
            entries[i].l = lengths[i];
        }

        a(entries);
        return entries;
    }

    /// <summary>
    /// Assigns canonical codes from the code lengths.
    /// </summary>
    internal static void a(TableEntry[] entries)
    {
        int[] lengthCount = new int[16];
        foreach (TableEntry entry in entries)
        {
            lengthCount[entry.l]++;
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
            if (entries[i].l != 0)
            {
                entries[i].c = nextCode[entries[i].l]++;
            }
        }
    }

    internal static HuffmanTree et(TableEntry[] entries)
    {
        HuffmanTree root = new HuffmanTree();
        for (int symbol = 0; symbol < entries.Length; symbol++)
        {
            int length = entries[symbol].l;
            if (length == 0)
            {
                continue;
            }

            HuffmanTree node = root;
            for (int bit = length - 1; bit >= 0; bit--)
            {
                if (((entries[symbol].c >> bit) & 1) != 0)
                {
                    node = node.b ?? (node.b = new HuffmanTree());
                }
                else
                {
                    node = node.m ?? (node.m = new HuffmanTree());
                }
            }

            node.a = true;
            node.l = symbol;
        }

        return root;
    }
}
