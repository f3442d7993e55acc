/*
 * Plays background music through two looping AudioSources, crossfading between them when the track
 * changes and fading out on stop. The public methods only raise request flags. Update consumes
 * them once per frame in a fixed order: loop counting, stop, pause toggle, fade-out, advancing
 * fades or the system pause, then play requests. Each clip's resume position is kept in a
 * dictionary so a track continues where it left off, unless a stop resets it to zero. The game
 * manager's music setting acts as a system pause that holds playback and defers play requests
 * while music is off.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	private class MusicData
	{
		/// <summary>
		/// Saved playback position in seconds, used as the start time whenever the clip is played
		/// or resumed.
		/// </summary>
		public float lastTimeS;
		
		public MusicData(float lastTimeS)
		{
			this.lastTimeS = lastTimeS;
		}
	}
	
	/// <summary>
	/// Crossfading also covers the fade-in from silence, since a start from Stopped goes straight
	/// to it.
	/// </summary>
	private enum MusicState
	{
		Stopped,
		Paused,
		Playing,
		Crossfading,
		FadingOut
	}
	
	//----- Constants -----
	private const float MUSIC_MAX_VOLUME = 0.6f;
	/// <summary>
	/// Volume change per second; rising from 0 to the 0.6 maximum takes 0.5 s.
	/// </summary>
	private const float MUSIC_FADE_RATE_S = 1.2f;
	/// <summary>
	/// A non-forced fade-out request is dropped until the current track has played this long.
	/// </summary>
	private const float MUSIC_MIN_PLAY_TIME_S = 30f;
	
	//----- Editor -----
    public AudioSource musicAudioSource;
	public AudioClip menuMusic;
	public AudioClip[] music;

    //----- Private -----
	private GameManager gameManager;
    /// <summary>
    /// Two sources alternate; currentAudioSource indexes the one playing or fading in.
    /// </summary>
    private AudioSource[] musicAudioSources = new AudioSource[2];
	/// <summary>
	/// Keyed by clip, so each clip in music and menuMusic must be distinct or Add in Start throws.
	/// </summary>
	private Dictionary<AudioClip, MusicData> musicData = new Dictionary<AudioClip, MusicData>();
	private MusicState currentMusicState;
	private int currentAudioSource;
	private int currentTrack;
	/// <summary>
	/// How many times the current track has wrapped around; Update uses it to decide when to
	/// switch.
	/// </summary>
	private int currentTrackLoopCount;
	/// <summary>
	/// Source time seen on the previous frame; a smaller time now means the loop wrapped.
	/// </summary>
	private float currentTrackLastPlayTimeS;
	private float currentTrackPlayStartTimeS;
	/// <summary>
	/// Guards only the play-request fields, which the play methods write and the end of Update
	/// reads; the other flags are set without it.
	/// </summary>
	private object musicLock = new object();
	private bool requestPlayMenuMusic;
	private bool requestPlay;
	/// <summary>
	/// Index to play, or -1 for a random pick; the public methods always pass -1.
	/// </summary>
	private int requestPlayTrack;
	private bool requestPlayForce;
	private bool requestPause;
	private bool requestStop;
	private bool requestFadeOut;
	private bool requestFadeOutForce;
	/// <summary>
	/// True while the game manager's music setting is off.
	/// </summary>
	private bool systemPause;
    /// <summary>
    /// Menu music is never loop-counted and always fades out on any fade-out request.
    /// </summary>
    private bool playingMenuMusic;
    
    
	public void PlayNewTrack()
	{
		PlayNewTrack(false);
	}
	
	/// <summary>
	/// Force lets the request replace a track that is playing or paused; without it, the request
	/// only starts music from Stopped.
	/// </summary>
	public void PlayNewTrack(bool force)
	{
		lock (musicLock)
        {
			requestPlay = true;
			requestPlayMenuMusic = false;
			requestPlayTrack = -1;
			requestPlayForce = force;
		}
	}
	
	public void PlayMenuMusic()
	{
		// Cancels a pending track request; the menu request also takes priority in Update.
		lock (musicLock)
        {
			requestPlay = false;
			requestPlayMenuMusic = true;
		}
	}
	
	public void Pause()
	{
		// Update handles this flag according to the state, so it pauses a playing track and
		// resumes a paused one; Resume raises the same flag.
		requestPause = true;
	}

	public void Resume()
	{
		requestPause = true;
	}
	
	public void Stop()
	{
		Stop(false);
	}

	public void Stop(bool immediate)
	{
		// An immediate stop halts both sources and resets saved positions; otherwise a fade-out
		// that ignores the minimum play time.
		if (immediate)
			requestStop = true;
		else
		{
			requestFadeOut = true;
			requestFadeOutForce = true;
		}
	}
	
	public void StopIfPlayedLong()
	{
		// Fades out only if menu music is playing or the track has run more than
		// MUSIC_MIN_PLAY_TIME_S; otherwise the request is dropped.
		requestFadeOut = true;
		requestFadeOutForce = false;
	}
	
    //----- Monobehaviour Methods -----
    #region Monobehaviour
    void Start()
    {
    	// Cache the game manager
    	gameManager = GameObject.FindObjectOfType<GameManager>();
				
		// Clips with already played time
		for (int audioClipIndex = 0; audioClipIndex < music.Length; audioClipIndex++)
		{
			float lastTimeS = 0;
			if (music[audioClipIndex].name == "music_progressive") // Skip too slow intro of the track
				lastTimeS = 28;

    		musicData.Add(music[audioClipIndex], new MusicData(lastTimeS));
		}
		// Menu music starts at its beginning the first time it plays.
		musicData.Add(menuMusic, new MusicData(0));
		
		// Music audio sources
        musicAudioSources[0] = Instantiate(musicAudioSource, Vector3.zero, Quaternion.identity) as AudioSource;
        musicAudioSources[1] = Instantiate(musicAudioSource, Vector3.zero, Quaternion.identity) as AudioSource;
        musicAudioSources[0].transform.parent = transform;
        musicAudioSources[1].transform.parent = transform;
        musicAudioSources[0].playOnAwake = false;
        musicAudioSources[1].playOnAwake = false;
        musicAudioSources[0].volume = MUSIC_MAX_VOLUME;
        musicAudioSources[1].volume = 0;
        // Looping is what lets Update detect a wrap, seen as the time dropping when the clip
        // restarts.
        musicAudioSources[0].loop = true;
        musicAudioSources[1].loop = true;
        
        // Music is stopped if it is not toggled on yet
        systemPause = !gameManager.Music;
    }
    
    void Update()
    {
    	// True on the frame the music setting flips in either direction, not while it stays off.
    	bool wasSystemPaused = (systemPause != !gameManager.Music);
    	systemPause = !gameManager.Music;
    	
    	if (currentMusicState == MusicState.Playing && !playingMenuMusic)
    	{
    		float currentTime = musicAudioSources[currentAudioSource].time;
    		// Menu music is never counted. After the second wrap a new track follows with chance 1
    		// in 4, after the third 1 in 2, after the fourth 3 in 4, and from the fifth always;
    		// the request is served later in this same Update.
    		if (currentTime < currentTrackLastPlayTimeS)
    		{
    			currentTrackLoopCount++;
    			if (currentTrackLoopCount > 4)
					PlayNewTrack(true);
    			else if (currentTrackLoopCount > 3)
    			{
    				if (Random.Range(0, 4) < 3)
    					PlayNewTrack(true);
    			}
    			else if (currentTrackLoopCount > 2)
    			{
    				if (Random.Range(0, 2) < 1)
    					PlayNewTrack(true);
    			}
    			else if (currentTrackLoopCount > 1)
    			{
    				if (Random.Range(0, 4) < 1)
    					PlayNewTrack(true);
    			}
    		}
    		currentTrackLastPlayTimeS = currentTime;
    	}

    	if (requestStop)
    	{
    		requestStop = false;
    		// Stopping discards saved positions, so these clips restart from zero next time.
    		if (currentMusicState != MusicState.Stopped)
    		{
    			currentMusicState = MusicState.Stopped;
    			for (int audioSourceIndex = 0; audioSourceIndex < musicAudioSources.Length; audioSourceIndex++)
    			{
    				musicAudioSources[audioSourceIndex].Stop();
    				musicAudioSources[audioSourceIndex].time = 0;
    				if (musicAudioSources[audioSourceIndex].clip != null)
						musicData[musicAudioSources[audioSourceIndex].clip].lastTimeS = 0;
    			}
    		}
    	}

    	if (requestPause)
    	{
    		requestPause = false;
    		switch (currentMusicState)
    		{
    			case MusicState.Playing:
    				// Skipped while the music setting is off or has just changed, but the state
    				// still becomes Paused.
    				if (!systemPause && !wasSystemPaused)
    				{
    					musicAudioSources[currentAudioSource].Pause();
						musicData[musicAudioSources[currentAudioSource].clip].lastTimeS = musicAudioSources[currentAudioSource].time;
					}
					currentMusicState = MusicState.Paused;
    				break;
    			case MusicState.Crossfading:
    				
    				// Pause this audio source
    				for (int audioSourceIndex = 0; audioSourceIndex < musicAudioSources.Length; audioSourceIndex++)
    				{
	    				if (musicAudioSources[audioSourceIndex].clip != null)
							musicData[musicAudioSources[audioSourceIndex].clip].lastTimeS = musicAudioSources[audioSourceIndex].time;
						// Positions are saved first; the incoming source stays paused at full
						// volume and the outgoing one is stopped and silenced, leaving a single
						// paused track.
						if (audioSourceIndex == currentAudioSource)
						{
	    					musicAudioSources[audioSourceIndex].Pause();
	    					musicAudioSources[audioSourceIndex].volume = MUSIC_MAX_VOLUME;
						}
						else
						{
	    					musicAudioSources[audioSourceIndex].Stop();
	    					musicAudioSources[audioSourceIndex].volume = 0;
						}
					}
					currentMusicState = MusicState.Paused;
    				break;
    			case MusicState.FadingOut:
    				// Stop this audio source
    				currentMusicState = MusicState.Stopped;
    				for (int audioSourceIndex = 0; audioSourceIndex < musicAudioSources.Length; audioSourceIndex++)
    				{
						musicAudioSources[audioSourceIndex].Stop();
						musicAudioSources[audioSourceIndex].time = 0;
						if (musicAudioSources[audioSourceIndex].clip != null)
							musicData[musicAudioSources[audioSourceIndex].clip].lastTimeS = 0;
					}
    				break;
    			case MusicState.Paused:
    				if (!systemPause)
    				{
	    				// Resume this audio source
    					float currentTime = musicAudioSources[currentAudioSource].time;
    					// Seeks back to the saved position when the source reports a different
    					// time.
    					if (currentTime != musicData[musicAudioSources[currentAudioSource].clip].lastTimeS)
							musicAudioSources[currentAudioSource].time = musicData[musicAudioSources[currentAudioSource].clip].lastTimeS;
    					musicAudioSources[currentAudioSource].Play();
    					currentMusicState = MusicState.Playing;
    				}
    				break;
    		}
    	}

    	if (requestFadeOut)
    	{
    		// Example: a track started at Time.time 100; StopIfPlayedLong at 125 is dropped, at
    		// 131 it fades. The flags are cleared either way, so a dropped request is not retried.
    		bool forceFadeOut = playingMenuMusic || requestFadeOutForce || (Time.time > currentTrackPlayStartTimeS + MUSIC_MIN_PLAY_TIME_S);
    		
    		requestFadeOut = false;
    		requestFadeOutForce = false;
    		if (forceFadeOut)
    		{
    			switch (currentMusicState)
    			{
    				case MusicState.Playing:
    					
    					currentMusicState = MusicState.FadingOut;
						break;
						
					case MusicState.Paused:
					
    					// Paused music stops at once and saved positions are reset to zero.
    					currentMusicState = MusicState.Stopped;
    					for (int audioSourceIndex = 0; audioSourceIndex < musicAudioSources.Length; audioSourceIndex++)
    					{
    						musicAudioSources[audioSourceIndex].Stop();
							musicAudioSources[audioSourceIndex].time = 0;
							if (musicAudioSources[audioSourceIndex].clip != null)
								musicData[musicAudioSources[audioSourceIndex].clip].lastTimeS = 0;
    					}
    					break;
    					
    				case MusicState.Crossfading:
    					
    					currentMusicState = MusicState.FadingOut;
    					break;
				}
    		}
    	}

    	if (currentMusicState == MusicState.Playing)
    	{
    		// Follows a change of the music setting: off pauses and saves the position, on seeks
    		// back to it and plays.
    		if (wasSystemPaused)
    		{
    			if (systemPause)
    			{
    				musicAudioSources[currentAudioSource].Pause();
    				musicData[musicAudioSources[currentAudioSource].clip].lastTimeS = musicAudioSources[currentAudioSource].time;
				}
				else
				{
    				float currentTime = musicAudioSources[currentAudioSource].time;
    				if (currentTime != musicData[musicAudioSources[currentAudioSource].clip].lastTimeS)
						musicAudioSources[currentAudioSource].time = musicData[musicAudioSources[currentAudioSource].clip].lastTimeS;
					musicAudioSources[currentAudioSource].Play();
				}
    		}
    	}
    	else if (currentMusicState == MusicState.Crossfading)
    	{
    		if (wasSystemPaused)
    		{
    			// Turning music off mid-crossfade keeps only the incoming source, paused at full
    			// volume, and marks the state Playing so turning music back on resumes it through
    			// the Playing branch.
    			if (systemPause)
    			{
    				// Pause this audio source
    				for (int audioSourceIndex = 0; audioSourceIndex < musicAudioSources.Length; audioSourceIndex++)
    				{
	    				if (musicAudioSources[audioSourceIndex].clip != null)
							musicData[musicAudioSources[audioSourceIndex].clip].lastTimeS = musicAudioSources[audioSourceIndex].time;
						if (audioSourceIndex == currentAudioSource)
						{
	    					musicAudioSources[audioSourceIndex].Pause();
	    					musicAudioSources[audioSourceIndex].volume = MUSIC_MAX_VOLUME;
						}
						else
						{
	    					musicAudioSources[audioSourceIndex].Stop();
	    					musicAudioSources[audioSourceIndex].volume = 0;
						}
					}
					currentMusicState = MusicState.Playing;
    			}
    		}
			if (!systemPause)
			{
				// Crossfade audio sources
				bool fading = false;
				for (int audioSourceIndex = 0; audioSourceIndex < musicAudioSources.Length; audioSourceIndex++)
				{
					AudioSource audioSource = musicAudioSources[audioSourceIndex];
					
					float volume = audioSource.volume;
					if (audioSourceIndex == currentAudioSource)
					{
						// The incoming source rises and the outgoing one falls by 1.2 per second,
						// so a full swap takes 0.5 s; the fade ends only once both reach their
						// limits.
						volume += MUSIC_FADE_RATE_S * Time.deltaTime;
						if (volume >= MUSIC_MAX_VOLUME)
							volume = MUSIC_MAX_VOLUME;
						else
							fading = true;
						audioSource.volume = volume;
					}
					else
					{
						volume -= MUSIC_FADE_RATE_S * Time.deltaTime;
						if (volume <= 0)
						{
							volume = 0;
							// The position is saved as the source stops, and not again once it
							// has, so this track can later resume from here.
							if (audioSource.clip != null && audioSource.isPlaying)
								musicData[audioSource.clip].lastTimeS = audioSource.time;
							audioSource.Stop();
						}
						else
							fading = true;
						audioSource.volume = volume;
					}
				}
					
				// Are we done crossfading?
				if (!fading)
				{
					currentMusicState = MusicState.Playing;
				}
			}
    	}
    	else if (currentMusicState == MusicState.FadingOut)
    	{
    		
    		if (wasSystemPaused)
    		{
    			// Turning music off mid fade-out stops both sources at once and resets saved
    			// positions to zero.
    			if (systemPause)
    			{
    				// Stop this audio source
    				currentMusicState = MusicState.Stopped;
    				for (int audioSourceIndex = 0; audioSourceIndex < musicAudioSources.Length; audioSourceIndex++)
    				{
						musicAudioSources[audioSourceIndex].Stop();
						musicAudioSources[audioSourceIndex].time = 0;
						if (musicAudioSources[audioSourceIndex].clip != null)
							musicData[musicAudioSources[audioSourceIndex].clip].lastTimeS = 0;
					}
				}
    		}
			if (!systemPause)
			{
				// Fade out audio sources
				bool fading = false;
				for (int audioSourceIndex = 0; audioSourceIndex < musicAudioSources.Length; audioSourceIndex++)
				{
					AudioSource audioSource = musicAudioSources[audioSourceIndex];
					
					float volume = audioSource.volume;
					// Every source falls at the fade rate; a source that reaches zero is stopped,
					// recording its position only if it was still playing.
					volume -= MUSIC_FADE_RATE_S * Time.deltaTime;
					if (volume <= 0)
					{
						volume = 0;
						if (audioSource.clip != null && audioSource.isPlaying)
							musicData[audioSource.clip].lastTimeS = audioSource.time;
						audioSource.Stop();
					}
					else
						fading = true;
					audioSource.volume = volume;
				}
					
				// Are we done fading out?
				if (!fading)
				{
					// Positions saved above are kept, so unlike an immediate stop a faded-out
					// track can later resume.
					currentMusicState = MusicState.Stopped;
				}
			}
    	}
    	
    	// Play request?
    	bool playNewForce = false;
    	bool playMenuMusic = false;
    	lock (musicLock)
        {
        	if (requestPlay || requestPlayMenuMusic)
        	{
        		// Requests wait while music is off or a fade runs; the flags stay set and are
        		// retried next frame.
        		if (!systemPause && currentMusicState != MusicState.Crossfading && currentMusicState != MusicState.FadingOut)
        		{
	        		// Menu music wins; from Stopped a track always starts; otherwise only a forced
	        		// request replaces the current music, and a non-forced one is cleared with no
	        		// effect.
	        		if (requestPlayMenuMusic)
    	    			playMenuMusic = true;
    	    		else if (currentMusicState == MusicState.Stopped)
    	    			playNewForce = true;
    	    		else
    	    			playNewForce = requestPlayForce;
        			
					requestPlay = false;
					requestPlayMenuMusic = false;
					requestPlayForce = false;
				}
        	}
   		}
   		if (playNewForce || playMenuMusic)
   		{
   			AudioClip playClip = null;
   			if (playNewForce)
   			{
    			// Pick a track
    			if (requestPlayTrack < 0 || requestPlayTrack > music.Length - 1)
    			{
    				if (music.Length > 0)
    				{
	    				if (music.Length > 1)
	    				{
		    				requestPlayTrack = Random.Range(0, music.Length - 1);
		    				if (requestPlayTrack == currentTrack)
		    					requestPlayTrack++;
	    				}
	        			else
	        				requestPlayTrack = 0;
	        		}
	        		else
	    				requestPlayTrack = -1;
    			}
    			// With no tracks the index stays -1 and nothing plays.
    			if (requestPlayTrack > -1)
    				playClip = music[requestPlayTrack];
    		}
    		else
    			playClip = menuMusic;
    		
    		if (playClip != null)
    		{
   				switch (currentMusicState)
   				{
   					case MusicState.Stopped:
    					// Play clip in primary audio source
						AudioSource musicAudioSourceStart = musicAudioSources[currentAudioSource];
   						musicAudioSourceStart.clip = playClip;
						musicAudioSourceStart.time = musicData[playClip].lastTimeS;
						musicAudioSourceStart.volume = 0;
						musicAudioSourceStart.Play();
						// Bookkeeping is reset only for music tracks, not menu music: loop count,
						// last seen time and the start time used by the 30 s rule.
						if (playNewForce && requestPlayTrack > -1)
						{
							currentTrackLoopCount = 0;
							currentTrackLastPlayTimeS = 0;
							currentTrack = requestPlayTrack;
							currentTrackPlayStartTimeS = Time.time;
						}
						currentMusicState = MusicState.Crossfading;
						playingMenuMusic = playMenuMusic;
						break;
						
					case MusicState.Paused:
    					// Resume the primary audio source
						AudioSource musicAudioSourcePaused = musicAudioSources[currentAudioSource];
						// The paused source gets the new clip at full volume but is not started;
						// the next pause request resumes it.
						musicAudioSourcePaused.Stop();
						musicAudioSourcePaused.clip = playClip;
						musicAudioSourcePaused.time = musicData[playClip].lastTimeS;
						musicAudioSourcePaused.volume = MUSIC_MAX_VOLUME;
						if (playNewForce && requestPlayTrack > -1)
						{
							currentTrackLoopCount = 0;
							currentTrackLastPlayTimeS = 0;
							currentTrack = requestPlayTrack;
							currentTrackPlayStartTimeS = Time.time;
						}
						playingMenuMusic = playMenuMusic;
						break;
   					
   					case MusicState.Playing:
    					// Crossfade secondary audio source
						currentAudioSource = (currentAudioSource + 1) % musicAudioSources.Length;
   						AudioSource musicAudioSourceNew = musicAudioSources[currentAudioSource];
   						musicAudioSourceNew.Stop();
   						musicAudioSourceNew.clip = playClip;
						musicAudioSourceNew.time = musicData[playClip].lastTimeS;
						musicAudioSourceNew.volume = 0;
						musicAudioSourceNew.Play();
						if (playNewForce && requestPlayTrack > -1)
						{
							currentTrackLoopCount = 0;
							currentTrackLastPlayTimeS = 0;
							currentTrack = requestPlayTrack;
							currentTrackPlayStartTimeS = Time.time;
						}
						currentMusicState = MusicState.Crossfading;
						playingMenuMusic = playMenuMusic;
   						break;
   				}
   			}
   		}
	}
	#endregion Monobehaviour
}
