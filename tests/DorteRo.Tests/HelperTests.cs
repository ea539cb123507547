/*
 * Tests the MJPEG decoder against the camera's live view and against a port with no listener. It
 * then tests the byte search and the hex colour reader.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CameraStandIn;
using DorteRo.Core.Constants;
using NordaVex.Helpers;
using Xunit;

namespace DorteRo.Tests
{
    /// <summary>
    /// Kept in the Camera collection so it never runs while the heartbeat test has the camera
    /// stopped.
    /// </summary>
    [Collection("Camera")]
    public class MjpegDecoderTests
    {
        [Fact]
        public async Task ParseStream_HandsOnTheCamerasFramesWhole()
        {
            var frames = new List<byte[]>();
            var threeFrames = new TaskCompletionSource();
            var decoder = new MjpegDecoder();
            decoder.FrameReady += (_, e) =>
            {
                // The handler may run on a thread other than the test's, so the list is guarded.
                lock (frames)
                {
                    frames.Add(e.FrameBuffer);
                    // TrySetResult is used because frames keep arriving after the third until
                    // StopStream takes effect.
                    if (frames.Count == 3) threeFrames.TrySetResult();
                }
            };

            decoder.ParseStream(new Uri(AppConstants.MotionJpegStreamLink));
            await threeFrames.Task.WaitAsync(TimeSpan.FromSeconds(10));
            decoder.StopStream();

            lock (frames)
            {
                // Matching Camera.Frame byte for byte shows that each frame was cut at its own
                // start and end markers, with no boundary or header bytes.
                Assert.All(frames, frame => Assert.Equal(Camera.Frame, frame));
            }
        }

        [Fact]
        public async Task ParseStream_RaisesErrorWhenNothingListens()
        {
            var error = new TaskCompletionSource<string>();
            var decoder = new MjpegDecoder();
            decoder.Error += (_, e) => error.TrySetResult(e.Message);

            // Nothing listens on port 1, so connecting fails and the decoder raises Error with the
            // exception's message.
            decoder.ParseStream(new Uri($"http://{TestSetup.CameraHost}:1/"));

            Assert.False(string.IsNullOrEmpty(await error.Task.WaitAsync(TimeSpan.FromSeconds(10))));
        }
    }

    public class HelperTests
    {
        [Fact]
        public void Find_GivesTheFirstPlaceOfAPattern_OrMinusOne()
        {
            byte[] buffer = { 1, 2, 3, 2, 3 };

            // {2, 3} also appears at index 3, but Find returns the first place.
            Assert.Equal(1, buffer.Find(new byte[] { 2, 3 }));
            Assert.Equal(-1, buffer.Find(new byte[] { 3, 1 }));
            // An empty pattern gives -1 rather than 0.
            Assert.Equal(-1, buffer.Find(Array.Empty<byte>()));
        }

        [Fact]
        public void GetColorFromHex_ReadsSixDigitsAsOpaque_AndEightWithAlphaFirst()
        {
            var helper = new ColorHelper();

            var red = helper.GetColorFromHex(ColorConstants.AppThemedRedColorHex);
            Assert.Equal((255, 181, 33, 38), (red.A, red.R, red.G, red.B));

            var transparent = helper.GetColorFromHex(ColorConstants.TransparentColorHex);
            Assert.Equal((0, 255, 255, 255), (transparent.A, transparent.R, transparent.G, transparent.B));
        }
    }
}
