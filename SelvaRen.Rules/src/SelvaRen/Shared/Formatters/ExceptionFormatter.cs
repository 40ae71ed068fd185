using System;
using System.Collections.Generic;

namespace SelvaRen.Shared.Formatters
{
    /// <summary>
    /// One line per exception in the chain, outermost first: its type and message.
    /// </summary>
    public class ExceptionFormatter : IExceptionFormatter
    {
        public string FormatException(Exception exception)
        {
            var lines = new List<string>();
            for (var current = exception; current != null; current = current.InnerException)
            {
                lines.Add($"{current.GetType().FullName}: {current.Message}");
            }

            return string.Join(Environment.NewLine + " ---> ", lines);
        }
    }
}
