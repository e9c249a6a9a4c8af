/*
 * Property attribute that carries one arbitrary object value given to its constructor.
 */
namespace CytaTro.Server.DraroTec;
using System;

[AttributeUsage(AttributeTargets.Property)]
public class OverwriteValueAttribute : Attribute
{
    public OverwriteValueAttribute(object value)
    {
        Value = value;
    }

    public object Value { get; set; }
}
