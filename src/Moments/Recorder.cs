using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Moments.Encoder;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing.Processors.Quantization;

namespace Moments
{
	/// <summary>
	/// Keeps the camera's last frames in a rolling buffer while recording, and saves them as an
	/// animated GIF on a worker thread.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class Recorder : MonoBehaviour
	{
		public int width = 320;
		public int height = 180;
		public int framePerSecond = 15;
		/// <summary>
		/// Seconds of play the buffer holds; older frames are dropped.
		/// </summary>
		public float bufferSize = 3f;

		public RenderTexture outputSnapshotTexture;

		public Action OnPreProcessingDone;
		public Action<int, float> OnFileSaveProgress;
		public Action<int, string> OnFileSaved;

		public RecorderState State { get; private set; } = RecorderState.Paused;

		Queue<RenderTexture> frames = new Queue<RenderTexture>();
		RenderTexture latestFrame;
		float timePerFrame;
		float passed;
		int maxFrames;
		static int nextWorkerId;

		void Awake() {
			timePerFrame = 1f / framePerSecond;
			maxFrames = Mathf.RoundToInt(bufferSize * framePerSecond);
		}

		public void Record() {
			State = RecorderState.Recording;
		}

		public void Pause() {
			State = RecorderState.Paused;
		}

		/// <summary>
		/// Copies the latest recorded frame into outputSnapshotTexture.
		/// </summary>
		public void takeSnapshot() {
			if (outputSnapshotTexture == null) {
				outputSnapshotTexture = new RenderTexture(width, height, 0);
			}
			if (latestFrame != null) {
				Graphics.Blit(latestFrame, outputSnapshotTexture);
			}
		}

		void OnRenderImage(RenderTexture source, RenderTexture destination) {
			Graphics.Blit(source, destination);

			if (State != RecorderState.Recording) {
				return;
			}

			passed += Time.unscaledDeltaTime;
			if (passed < timePerFrame) {
				return;
			}
			passed -= timePerFrame;

			// Reuses the oldest frame's texture once the buffer is full.
			RenderTexture frame = frames.Count >= maxFrames ? frames.Dequeue() : new RenderTexture(width, height, 0);
			Graphics.Blit(source, frame);
			frames.Enqueue(frame);
			latestFrame = frame;
		}

		/// <summary>
		/// Writes the buffered frames to persistentDataPath/filename.gif. The frames are read here;
		/// the encoding runs on a worker thread that reports its progress and the saved path.
		/// </summary>
		public void Save(string filename) {
			var previousState = State;
			State = RecorderState.PreProcessing;

			var gifFrames = new List<GifFrame>();
			var texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
			foreach (var frame in frames) {
				RenderTexture.active = frame;
				texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
				gifFrames.Add(new GifFrame() { Width = width, Height = height, Data = texture.GetPixels32() });
			}
			RenderTexture.active = null;

			State = previousState;
			if (OnPreProcessingDone != null) {
				OnPreProcessingDone();
			}

			string path = Path.Combine(Application.persistentDataPath, filename + ".gif");
			int workerId = ++nextWorkerId;
			int delay = Mathf.RoundToInt(100f / framePerSecond);
			var worker = new Thread(() => {
				try {
					encode(workerId, gifFrames, delay, path);
				} catch (Exception e) {
					Debug.LogError("Recorder worker " + workerId + ": " + e.Message);
				}
			});
			worker.Priority = System.Threading.ThreadPriority.BelowNormal;
			worker.Start();
		}

		void encode(int workerId, List<GifFrame> gifFrames, int delay, string path) {
			using (var gif = new Image<Rgba32>(width, height)) {
				for (int i = 0; i < gifFrames.Count; i++) {
					var frame = gifFrames[i];
					var pixels = new Rgba32[frame.Data.Length];
					for (int y = 0; y < frame.Height; y++) {
						// Texture rows run bottom to top, image rows top to bottom.
						for (int x = 0; x < frame.Width; x++) {
							var c = frame.Data[(frame.Height - 1 - y) * frame.Width + x];
							pixels[y * frame.Width + x] = new Rgba32(c.r, c.g, c.b, c.a);
						}
					}
					using (var image = SixLabors.ImageSharp.Image.LoadPixelData<Rgba32>(pixels, frame.Width, frame.Height)) {
						image.Frames.RootFrame.Metadata.GetGifMetadata().FrameDelay = delay;
						gif.Frames.AddFrame(image.Frames.RootFrame);
					}
					if (OnFileSaveProgress != null) {
						OnFileSaveProgress(workerId, (float) (i + 1) / gifFrames.Count);
					}
				}
				if (gif.Frames.Count > 1) {
					gif.Frames.RemoveFrame(0);
				}
				gif.Metadata.GetGifMetadata().RepeatCount = 0;
				// A fixed palette without dithering keeps the encoding quick on a phone.
				gif.SaveAsGif(path, new GifEncoder() {
					ColorTableMode = GifColorTableMode.Global,
					Quantizer = new WebSafePaletteQuantizer(new QuantizerOptions() { Dither = null })
				});
			}

			if (OnFileSaved != null) {
				OnFileSaved(workerId, path);
			}
		}
	}
}
