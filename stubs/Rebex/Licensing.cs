// Stand-in for the paid Rebex library: the licence key holder.
namespace Rebex
{
    public static class Licensing
    {
        public static string Key { get; set; }
    }
}
