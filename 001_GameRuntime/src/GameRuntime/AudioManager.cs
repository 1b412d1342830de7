namespace GameRuntime
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Xna = Microsoft.Xna.Framework;
	using Xnf = Microsoft.Xna.Framework.Graphics;
	using XnAudio = Microsoft.Xna.Framework.Audio;
	using Xnm = Microsoft.Xna.Framework.Media;
	using Xnc = Microsoft.Xna.Framework.Content;

	/// <summary>
	/// Audio支援
	/// </summary>
	public class AudioManager
	{

		#region static

		/// <summary>
		/// Audio manager instance.
		/// </summary>
		public static AudioManager Instance { get { return audioManager; } }

		/// <summary>
		/// Only InitializeAudio sets this. The static members dereference it, so calling them
		/// before initialization throws NullReferenceException.
		/// </summary>
		private static AudioManager audioManager = null;

		private static Xnc.ContentManager contentManager;

		/// <summary>
		/// ﾊﾞｯｸｸﾞﾗｳﾝﾄﾞﾐｭｰｼﾞｯｸの音量調整
		/// </summary>
		public static float BgmVolume
		{
			get
			{
				return bgmVol;
			}
			set
			{
				bgmVol = value;
				// Music volume applies immediately; SE volume is only read at the next play.
				Xnm.MediaPlayer.Volume = bgmVol;
			}
		}

		private static float bgmVol = 0.5f;

		/// <summary>
		/// 効果音の音量調整用変数
		/// </summary>
		public static float SeVolume
		{
			// Read on each play by PlaySE and by the one- and two-argument PlaySound. The
			// three-argument overload uses its own volume instead.
			get { return seVol; }
			set
			{
				seVol = value;
			}
		}
		/// <summary>
		/// 人の声の音量調整用変数
		/// </summary>
		public static float VoiceVolume
		{
			get { return voiceVol; }
			set
			{
				voiceVol = value;
			}
		}

		private static float seVol = 0.5f;
		private static float voiceVol = 0.8f;

		#endregion

		#region Variable

		/// <summary>
		/// soundBank keeps one reusable instance per alias, and soundEffects keeps the asset for
		/// fire-and-forget play. Both are filled together, so they share keys.
		/// </summary>
		private Dictionary<string, XnAudio.SoundEffectInstance> soundBank;
		private Dictionary<string, XnAudio.SoundEffect> soundEffects;
		private Dictionary<string, Xnm.Song> musicBank;

		#endregion

		#region Methods

		/// <summary>
		/// 初始化Audio组件
		/// </summary>
		/// <param name="content"></param>
		public static void InitializeAudio(Xnc.ContentManager content)
		{

			contentManager = content;

			// audio manager初期化
			audioManager = new AudioManager();
			// Initializing again replaces the manager and drops every alias loaded before.
			audioManager.soundBank = new Dictionary<string, XnAudio.SoundEffectInstance>();
			audioManager.soundEffects=new Dictionary<string, XnAudio.SoundEffect>();
			audioManager.musicBank = new Dictionary<string, Xnm.Song>();

			Xnm.MediaPlayer.Volume = bgmVol;
		}

		/// <summary>
		/// 指定されたコンテンツからサウンド（ＳＥ）を読み込む
		/// </summary>
		/// <param name="contentName">コンテンツName</param>
		/// <param name="alias">登録名</param>
		public static void LoadSound(string contentName, string alias)
		{

			// 読み込み
			var sound = contentManager.Load<XnAudio.SoundEffect>(contentName);
			// The first registration of an alias wins. A duplicate alias is ignored even though
			// its content is still loaded, and gets no instance.
			if (!audioManager.soundBank.ContainsKey(alias))
			{
				audioManager.soundBank.Add(alias, sound.CreateInstance());
				audioManager.soundEffects.Add(alias, sound);
			}
		}

		/// <summary>
		/// LoadMusic
		/// </summary>
		public static void LoadSong(string contentName, string alias)
		{
			// 読み込み
			var song = contentManager.Load<Xnm.Song>(contentName);
			// Songs follow the same rule: the first alias wins.
			if (!audioManager.musicBank.ContainsKey(alias))
			{
				audioManager.musicBank.Add(alias, song);
			}
		}

		/// <summary>
		/// LoadSounds
		/// </summary>
		/// <param name="audiolist"></param>
		public static void LoadSounds(Dictionary<string,string> audiolist)
		{
			foreach (var audio in audiolist)
			{
				LoadSound(audio.Value, audio.Key);
			}
		}

		/// <summary>
		/// LoadMusic
		/// </summary>
		/// <param name="songList"></param>
		public static void LoadMusic(Dictionary<string, string> songList)
		{
			foreach (var song in songList)
			{
				LoadSong(song.Value, song.Key);
			}
		}

		// Indexer

		/// <summary>
		/// Sound instance by name
		/// </summary>
		/// <param name="soundName"></param>
		/// <returns></returns>
		public XnAudio.SoundEffectInstance this[string soundName]
		{
			get
			{
				// Returns null for an unknown name instead of throwing.
				if (audioManager.soundBank.ContainsKey(soundName))
				{
                    return audioManager.soundBank[soundName];
				}
				return null;
			}
		}

		// Public Methods

        /// <summary>
        /// PlaySE
        /// </summary>
        /// <param name="soundName"></param>
        public static void PlaySE(string soundName)
        {
            // SoundEffect.Play starts a separate voice on each call, so the same SE can overlap.
            // Unknown names are ignored.
            if (audioManager.soundEffects.ContainsKey(soundName))
            {
                // play sound from sound bank by name 
                audioManager.soundEffects[soundName].Play(SeVolume, 0f, 0f);
            }
        }

		/// <summary>
		/// PlaySound
		/// </summary>
		/// <param name="soundName"></param>
		public static void PlaySound(string soundName)
		{
			// Each alias has one shared instance, so repeated calls reuse it rather than layering.
			// The volume is reapplied on every play.
			if (audioManager.soundBank.ContainsKey(soundName))
			{
				audioManager.soundBank[soundName].Volume = SeVolume;
				audioManager.soundBank[soundName].Play();
			}
		}

		/// <summary>
		/// PlaySound
		/// </summary>
		/// <param name="soundName"></param>
		/// <param name="isLooped"></param>
		public static void PlaySound(string soundName, bool isLooped)
		{
			if (audioManager.soundBank.ContainsKey(soundName))
			{
				// Looping is assigned only when it differs from the current setting.
				if (audioManager.soundBank[soundName].IsLooped != isLooped)
				{
					audioManager.soundBank[soundName].IsLooped = isLooped;
				}
				PlaySound(soundName);
			}
		}

		/// <summary>
		/// PlaySound
		/// </summary>
		/// <param name="soundName"></param>
		/// <param name="isLooped"></param>
		/// <param name="volume"></param>
		public static void PlaySound(string soundName, bool isLooped, float volume)
		{
			if (audioManager.soundBank.ContainsKey(soundName))
			{
				if (audioManager.soundBank[soundName].IsLooped != isLooped)
				{
					audioManager.soundBank[soundName].IsLooped = isLooped;
				}
				audioManager.soundBank[soundName].Volume = volume;
				audioManager.soundBank[soundName].Play();
			}
		}

		/// <summary>
		/// StopSound
		/// </summary>
		/// <param name="soundName"></param>
		public static void StopSound(string soundName)
		{
			if (audioManager.soundBank.ContainsKey(soundName))
			{
				// Stop(true) stops immediately rather than letting the sound finish.
				audioManager.soundBank[soundName].Stop(true);
			}
		}

		/// <summary>
		/// StopSounds
		/// </summary>
		public static void StopSounds()
		{
			foreach (var sound in audioManager.soundBank.Values)
			{
				if (sound.State != XnAudio.SoundState.Stopped)
				{
					sound.Stop();
				}
			}
		}

		/// <summary>
		/// PauseResumeSounds
		/// </summary>
		/// <param name="resumeSounds"></param>
		public static void PauseResumeSounds(bool resumeSounds)
		{
			// Only playing sounds are paused and only paused ones resumed, so stopped sounds stay
			// stopped.
			var fromState = resumeSounds ? XnAudio.SoundState.Paused : XnAudio.SoundState.Playing;
			foreach (var sound in audioManager.soundBank.Values)
			{
				if (sound.State == fromState)
				{
					if(resumeSounds)
					{
						sound.Resume();
					}
					else
					{
						sound.Pause();
					}
				}
			}
		}

		/// <summary>
		/// PlayMusic
		/// </summary>
		/// <param name="musicSoundName"></param>
		public static void PlayMusic(string musicSoundName)
		{
			// back ground music check
			if (!Xnm.MediaPlayer.GameHasControl)
			{
				// GameHasControl is false while the user's own music is playing, and the game then
				// leaves the media player alone.
				return;
			}
			// Music check
			if (audioManager.musicBank.ContainsKey(musicSoundName))
			{
				// Any current song is stopped before the new one starts.
				if (Xnm.MediaPlayer.State != Xnm.MediaState.Stopped)
				{
					Xnm.MediaPlayer.Stop();
				}
				// These two exceptions are swallowed, so a failed play does not interrupt the
				// game.
				try
				{
					Xnm.MediaPlayer.Volume = BgmVolume;
					Xnm.MediaPlayer.Play(audioManager.musicBank[musicSoundName]);
					// The song repeats until it is stopped or replaced.
					Xnm.MediaPlayer.IsRepeating = true;
				}
				catch (System.UnauthorizedAccessException)
				{
				}
				catch (InvalidOperationException)
				{
				}
			}
			else
			{
				// An unknown name stops the current music.
				Xnm.MediaPlayer.Stop();
			}
		}

		/// <summary>
		/// StopMusic
		/// </summary>
		public static void StopMusic()
		{
			// back ground music check
			if (!Xnm.MediaPlayer.GameHasControl)
			{
				return;
			}
			if (Xnm.MediaPlayer.State != Xnm.MediaState.Stopped)
			{
				Xnm.MediaPlayer.Stop();
			}
		}

		/// <summary>
		/// PauseMusic
		/// </summary>
		public static void PauseMusic()
		{
			// back ground music check
			if (!Xnm.MediaPlayer.GameHasControl)
			{
				return;
			}
			if (Xnm.MediaPlayer.State != Xnm.MediaState.Paused)
			{
				Xnm.MediaPlayer.Pause();
			}
		}

		/// <summary>
		/// ResumeMusic
		/// </summary>
		public static void ResumeMusic()
		{
			// back ground music check
			if (!Xnm.MediaPlayer.GameHasControl)
			{
				return;
			}
			if (Xnm.MediaPlayer.State == Xnm.MediaState.Paused)
			{
				Xnm.MediaPlayer.Resume();
			}
		}

		/// <summary>
		/// dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected void Dispose(bool disposing)
		{
			// free our resources
			if (disposing)
			{
				// Only the instances made by CreateInstance are disposed here. The SoundEffect and
				// Song assets came from the ContentManager.
				foreach (var item in soundBank)
				{
					item.Value.Dispose();
				}
				soundBank.Clear();
				soundBank = null;
			}
		}

		/// <summary>
		/// Private, so InitializeAudio is the only way to create the manager.
		/// </summary>
		private AudioManager() { }
		#endregion
	}
}
