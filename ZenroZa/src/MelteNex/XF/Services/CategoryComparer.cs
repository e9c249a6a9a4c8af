using System;
using System.Collections.Generic;

namespace MelteNex.XF.Services
{
    public class CategoryComparer : IComparer<string>
    {
        readonly string[] order;

        public CategoryComparer(string[] order)
        {
            this.order = order;
        }

        public int Compare(string x, string y)
        {
            int indexX = Array.IndexOf(order, x);
            int indexY = Array.IndexOf(order, y);
            if (indexX < 0)
                indexX = int.MaxValue;
            if (indexY < 0)
                indexY = int.MaxValue;
            return indexX != indexY ? indexX.CompareTo(indexY) : string.Compare(x, y, StringComparison.CurrentCulture);
        }
    }
}
