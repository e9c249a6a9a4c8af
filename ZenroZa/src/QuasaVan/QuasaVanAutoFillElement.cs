namespace QuasaVan
{
    public class QuasaVanAutoFillElement
    {
        public string Selector { get; set; }

        public QuasaVanAutoFillElementActions Action { get; set; }

        public string ReplacementValue { get; set; }
    }
}
