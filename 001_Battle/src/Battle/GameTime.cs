namespace Battle
{
	/// <summary>
	/// The battle clock: fixed frames, FramePerSecond of them a second.
	/// </summary>
	public class GameTime
	{
		public const int DefaultFramePerSecond = 30;

		public GameTime() : this(DefaultFramePerSecond)
		{
		}

		public GameTime(int framePerSecond)
		{
			this.FramePerSecond = framePerSecond;
			this.CurrentFrame = 0;
		}

		public int FramePerSecond { get; private set; }

		public int CurrentFrame { get; private set; }

		/// <summary>
		/// A continued battle's clock goes on from the frame where the one before it stopped.
		/// </summary>
		public void ContinueFrom(int frame)
		{
			this.CurrentFrame = frame;
		}

		public void Tick()
		{
			this.CurrentFrame++;
		}

		public int ToFrame(float seconds)
		{
			return (int)System.Math.Round(seconds * this.FramePerSecond);
		}
	}
}
