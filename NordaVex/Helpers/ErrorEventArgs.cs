/*
 * Event data carrying a single read-only error message string.
 */
using System;

namespace NordaVex.Helpers
{
   public class ErrorEventArgs : EventArgs
    {
      public string Message { get; }

      public ErrorEventArgs(string message)
      {
         Message = message;
      }
    }
}
