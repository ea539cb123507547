/*
 * Event data carrying a frame's byte buffer, stored by reference as given.
 */
using System;

namespace NordaVex.Helpers
{
   public class FrameReadyEventArgs : EventArgs
   {
      public byte[] FrameBuffer { get; }

      public FrameReadyEventArgs(byte[] buffer)
      {
         FrameBuffer = buffer;
      }
   }
}
