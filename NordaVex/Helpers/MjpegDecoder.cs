using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace NordaVex.Helpers
{
    /// <summary>
    /// Reads an HTTP MJPEG stream in the background and hands on each whole JPEG, from its FF D8
    /// start marker to its FF D9 end marker.
    /// </summary>
    public class MjpegDecoder
    {
        private static readonly byte[] JpegStartMarker = { 0xFF, 0xD8 };
        private static readonly byte[] JpegEndMarker = { 0xFF, 0xD9 };
        private CancellationTokenSource _cancellation;

        public event EventHandler<FrameReadyEventArgs> FrameReady;
        public event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// Starts reading and returns. The events are raised on the SynchronizationContext that
        /// called this, when there is one, so that a UI handler may touch its controls.
        /// </summary>
        public void ParseStream(Uri uri)
        {
            _cancellation = new CancellationTokenSource();
            var context = SynchronizationContext.Current;
            var token = _cancellation.Token;
            Task.Run(() => ReadStream(uri, context, token));
        }

        public void StopStream()
        {
            _cancellation?.Cancel();
        }

        private async Task ReadStream(Uri uri, SynchronizationContext context, CancellationToken token)
        {
            try
            {
                using var client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
                using var stream = await client.GetStreamAsync(uri, token);
                var buffer = Array.Empty<byte>();
                var chunk = new byte[4096];
                int read;
                while ((read = await stream.ReadAsync(chunk, token)) > 0)
                {
                    buffer = TakeFrames([.. buffer, .. chunk[..read]], context);
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                // StopStream ended the reading.
            }
            catch (Exception exception)
            {
                Raise(context, () => Error?.Invoke(this, new ErrorEventArgs(exception.Message)));
            }
        }

        /// <summary>
        /// Raises FrameReady for each whole JPEG in buffer and returns the bytes that wait for more.
        /// </summary>
        private byte[] TakeFrames(byte[] buffer, SynchronizationContext context)
        {
            while (true)
            {
                var start = buffer.Find(JpegStartMarker);
                if (start < 0)
                {
                    // Bytes before a start marker are boundaries and headers; the last one is kept,
                    // since it may be the first half of a marker.
                    return buffer[Math.Max(0, buffer.Length - 1)..];
                }

                var end = buffer[start..].Find(JpegEndMarker);
                if (end < 0)
                {
                    return buffer[start..];
                }

                var frame = buffer[start..(start + end + JpegEndMarker.Length)];
                Raise(context, () => FrameReady?.Invoke(this, new FrameReadyEventArgs(frame)));
                buffer = buffer[(start + frame.Length)..];
            }
        }

        private static void Raise(SynchronizationContext context, Action raise)
        {
            if (context != null)
            {
                context.Post(_ => raise(), null);
            }
            else
            {
                raise();
            }
        }
    }
}
