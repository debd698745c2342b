namespace AudioTools
{
	/// <summary>
	/// Tells apart a stop made by the caller from the end of the audio data.
	/// </summary>
	public enum StoppedCause
	{
		/// <summary>
		/// 手动停止
		/// </summary>
		Manual,
		/// <summary>
		/// 播放完成
		/// </summary>
		EndOfWav
	}
}
