/*
 * Plays audio clips through a pool of audio sources that Start copies from a prefab and parents
 * under this object. PlaySound only appends a request to a queue. Each Update empties the whole
 * queue, putting each clip on the first idle source, or, for a prioritized request, on the busy
 * source that has played longest. Update also reports completion through each source's stored
 * callback, and it stops all playback while the game manager's Sound flag is off.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	public int maxSimultaneousSounds;
	public AudioSource audioSource;
	/// <summary>
	/// Receives true when a clip plays to its end, and false when it is stopped by muting, cut off
	/// by a prioritized clip, or never started.
	/// </summary>
	public delegate void OnPlaybackComplete(bool success);

	private GameManager gameManager;
	/// <summary>
	/// One entry per pooled source; each entry holds the callback of the clip that source is
	/// playing, cleared once it has been reported.
	/// </summary>
	private List<AudioSourceData> sources = new List<AudioSourceData>();
	/// <summary>
	/// Pending requests in arrival order, emptied completely on every Update.
	/// </summary>
	private List<AudioClipData> queue = new List<AudioClipData>();

	private class AudioSourceData {
		public AudioSource source;
		public OnPlaybackComplete onPlaybackComplete;

		public AudioSourceData(AudioSource source, SoundManager parent) {
			this.source = source;
			this.source.transform.parent = parent.transform;
		}
	}

	private class AudioClipData {
		public AudioClip clip;
		public bool prioritize;
		public OnPlaybackComplete onPlaybackComplete;

		public AudioClipData(AudioClip clip, bool prioritize, OnPlaybackComplete onPlaybackComplete) {
			this.clip = clip;
			this.prioritize = prioritize;
			this.onPlaybackComplete = onPlaybackComplete;
		}
	}

	public void PlaySound(AudioClip sound) {
		PlaySound(sound, false, null);
	}

	public void PlaySound(AudioClip sound, bool prioritize) {
		PlaySound(sound, prioritize, null);
	}

	public void PlaySound(AudioClip sound, OnPlaybackComplete onPlaybackComplete) {
		PlaySound(sound, false, onPlaybackComplete);
	}

	/// <summary>
	/// Nothing plays here; a null clip is later dropped without invoking its callback.
	/// </summary>
	public void PlaySound(AudioClip sound, bool prioritize, OnPlaybackComplete onPlaybackComplete) {
		queue.Add(new AudioClipData(sound, prioritize, onPlaybackComplete));
	}

	// Use this for initialization
	void Start () {
		gameManager = GameObject.FindObjectOfType(typeof(GameManager)) as GameManager;

		// With maxSimultaneousSounds at zero no sources exist, so every queued clip reports false.
		for(int i=0; i<maxSimultaneousSounds; i++) {
			sources.Add(new AudioSourceData( GameObject.Instantiate(audioSource, new Vector3(0, 0, 0), this.transform.rotation) as AudioSource, this));
		}
	}
	
	// Update is called once per frame
	void Update () {
		// This pass runs before the queue is drained, so a finished source reports success before
		// it gets a new clip; otherwise reusing it would overwrite its callback unreported.
		for(int i=0; i<sources.Count; i++) {
			AudioSourceData src = sources[i];
			if(!src.source.isPlaying && src.onPlaybackComplete != null) {
				src.onPlaybackComplete.Invoke(true);
				src.onPlaybackComplete = null;
			}

			// While sound is disabled, playing clips are cut off and report false.
			if(src.source.isPlaying && !gameManager.Sound) {
				src.source.Stop();
				if(src.onPlaybackComplete != null) {
					src.onPlaybackComplete.Invoke(false);
					src.onPlaybackComplete = null;
				}
			}
		}

		AudioClip clip = null;
		bool prioritize = false;
		OnPlaybackComplete onPlaybackComplete = null;
		while(queue.Count > 0) {
			clip = queue[0].clip;
			prioritize = queue[0].prioritize;
			onPlaybackComplete = queue[0].onPlaybackComplete;
			queue.RemoveAt(0);

			if(clip != null) {
				bool played = false;
				if(gameManager.Sound) {
					int oldestSourceIndex = -1;
					// Tracks the busy source with the largest playback time: with sources at 0.5 s
					// and 2.0 s, the one at 2.0 s is chosen.
					float oldestTime = 0;
					for(int i=0; i<sources.Count; i++) {
						AudioSourceData src = sources[i];
						AudioSource source = src.source;
						if(!source.isPlaying) {
							src.onPlaybackComplete = onPlaybackComplete;
							source.clip = clip;
							source.time = 0;
							source.loop = false;
							source.Play();
							played = true;
							break;
						} else {
							float time = source.time;
							if(oldestSourceIndex < 0 || time > oldestTime) {
								oldestSourceIndex = i;
								oldestTime = time;
							}
						}
					}
				
					// Only prioritized requests take over a busy source; its previous callback
					// gets false before the new one replaces it.
					if(!played && prioritize && sources.Count > 0) {
						AudioSourceData srcData;
						if(oldestSourceIndex > -1)
							srcData = sources[oldestSourceIndex];
						else
							srcData = sources[0];
						AudioSource source = srcData.source;

						if(source.isPlaying) {
							source.Stop();
						}
						if(srcData.onPlaybackComplete != null) {
							srcData.onPlaybackComplete.Invoke(false);
						}
						srcData.onPlaybackComplete = onPlaybackComplete;
						source.clip = clip;
						source.time = 0;
						source.loop = false;
						source.Play();
						played = true;
					}
				}

				// Covers sound being off, every source busy without priority, and an empty pool.
				if(!played && onPlaybackComplete != null) {
					onPlaybackComplete.Invoke(false);
				}
			}
		}
	}
}
