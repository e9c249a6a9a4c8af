namespace QuasaVan
{
    public class QuasaVanCustomProperty
    {
        public QuasaVanCustomPropertyTypes Type { get; set; }

        public string Name { get; set; }

        public object Value { get; set; }
    }
}
