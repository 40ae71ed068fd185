/*
 * Turns an exception into text; ExceptionFormatter walks its InnerException chain.
 */
using System;

namespace SelvaRen.Shared.Formatters
{
    public interface IExceptionFormatter
    {
        string FormatException(Exception exception);
    }
}
