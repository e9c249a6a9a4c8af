namespace TaltaBex
{
    public class RoyalCustomImage
    {
        public int Size { get; set; }

        public string ImageData { get; set; }
    }
}
