using System;

namespace QuasaVan
{
    [AttributeUsage(AttributeTargets.Field)]
    public class QuasaVanHiddenFromDocumentationAttribute : Attribute
    {
    }
}
