using System;

namespace TaltaBex
{
    public class RoyalPropertyBase : IComparable
    {
        public string Name { get; internal set; }

        public string FriendlyName { get; internal set; }

        public string Category { get; internal set; }

        public bool IsHiddenProperty { get; internal set; }

        public bool IsCommonField { get; internal set; }

        public bool IsPasswordProperty => this is RoyalPasswordProperty;

        public int CompareTo(object obj)
        {
            return string.Compare(FriendlyName, (obj as RoyalPropertyBase)?.FriendlyName, StringComparison.CurrentCulture);
        }
    }

    public class RoyalPasswordProperty : RoyalPropertyBase
    {
    }
}
