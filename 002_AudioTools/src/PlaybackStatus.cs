/*
 * Player state reported by PcmPlayer.Status, mapped from WaveOut's playback state.
 */
namespace AudioTools
{
	public enum PlaybackStatus
	{
		Playing,
		Paused,
		Stopped
	}
}
