/*
 * Plays 16-bit PCM through NAudio's WaveOut, from either a short array held in memory or a
 * caller-supplied stream, and reports progress. Each constructor wraps the source in a
 * RawSourceWaveStream of the given rate and channel count and initializes WaveOut. A 50 ms timer,
 * switched on only while playing, raises OnCurrentPosition. When WaveOut reports a stop, the timer
 * turns off and OnPlaybackStopped fires. Dispose closes a supplied stream, so the player owns it.
 */
using System;
using System.IO;
using NAudio.Wave;
using System.Timers;

namespace AudioTools
{
	public class PcmPlayer : IDisposable
	{
		public delegate void PlayerStopDelegate();
		public delegate void CurrentPositionDelegate(long sample);

		public event PlayerStopDelegate OnPlaybackStopped;//整个播放终止的事件
		public event CurrentPositionDelegate OnCurrentPosition;

		private Stream playStream = null;
		private RawSourceWaveStream provider = null;
		private WaveOut waveOut { get; set; }
		private Timer timer = null;

		public PcmPlayer(short[] data, int sampleRate, int channels)
		{
			if (waveOut != null)
				waveOut.Stop();

			WaveFormat format = new WaveFormat(sampleRate, 16, channels);
			byte[] pcm8 = AudioHelper.GetBytesFromShort(data);
			// The format fixes 16 bits per sample, so the bytes are read as two-byte samples
			// interleaved over the given channel count.
			provider = new RawSourceWaveStream(new MemoryStream(pcm8), format);

			waveOut = new WaveOut();
			waveOut.PlaybackStopped += waveOut_PlaybackStopped;
			waveOut.Init(provider);

			// The timer starts disabled, and only Play, Pause, Resume and Stop switch it. Elapsed
			// runs on a thread-pool thread, not the caller's.
			timer = new Timer(50);
			timer.Elapsed += timer_Elapsed;
		}

		public PcmPlayer(Stream s, int sampleRate, int channels)
		{
			playStream = s;

			if (waveOut != null)
				waveOut.Stop();

			WaveFormat format = new WaveFormat(sampleRate, 16, channels);
			provider = new RawSourceWaveStream(playStream, format);

			waveOut = new WaveOut();
			waveOut.PlaybackStopped += waveOut_PlaybackStopped;
			waveOut.Init(provider);

			timer = new Timer(50);
			timer.Elapsed += timer_Elapsed;
		}

		void timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (OnCurrentPosition != null)
				OnCurrentPosition(GetPosition());
		}

		void waveOut_PlaybackStopped(object sender, StoppedEventArgs e)
		{
			// Playback that ran to its end stops the position events as Stop does.
			timer.Enabled = false;
			if (OnPlaybackStopped != null)
				OnPlaybackStopped();
		}

		public void Play()
		{
			// Paused resumes and Stopped starts; a call while already playing does nothing.
			if (waveOut.PlaybackState == PlaybackState.Paused)
			{
				Resume();
			}
			else if (waveOut.PlaybackState == PlaybackState.Stopped)
			{
				waveOut.Play();
				timer.Enabled = true;
			}
		}

		public void Pause()
		{
			// A second call while paused resumes; a stopped player is left alone.
			if (waveOut.PlaybackState == PlaybackState.Playing)
			{
				waveOut.Pause();
				timer.Enabled = false;
			}
			else if (waveOut.PlaybackState == PlaybackState.Paused)
			{
				Resume();
			}
		}

		public void Resume()
		{
			waveOut.Play();
			timer.Enabled = true;
		}

		public void Stop()
		{
			timer.Enabled = false;
			waveOut.Stop();
		}

		public long GetPosition()
		{
			return waveOut.GetPosition();
		}

		public void Dispose()
		{
			// Only the stream constructor sets playStream; the array path's MemoryStream goes with
			// the provider.
			if (playStream != null)
			{
				playStream.Close();
				playStream.Dispose();
			}
			timer.Dispose();
			provider.Dispose();
			waveOut.Dispose();
		}

		public PlaybackStatus Status
		{
			get
			{
				switch (waveOut.PlaybackState)
				{
					case PlaybackState.Paused:
						{
							return PlaybackStatus.Paused;
						}
					case PlaybackState.Playing:
						{
							return PlaybackStatus.Playing;
						}
					case PlaybackState.Stopped:
						{
							return PlaybackStatus.Stopped;
						}
					default:
						return PlaybackStatus.Stopped;
				}
			}
		}
	}
}
