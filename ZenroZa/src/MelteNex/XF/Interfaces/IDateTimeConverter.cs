/*
 * Declares conversions of a DateTime into local text, full or date-only.
 */
using System;

namespace MelteNex.XF.Interfaces
{
    public interface IDateTimeConverter
    {
        string ToLocalString(DateTime datetime);
        string ToLocalDateString(DateTime date);
    }
}
