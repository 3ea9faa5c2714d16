using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class MusicController : MonoBehaviour {
	/// <summary>
	/// Needs at least three clips: index 1 is the menu track, index 2 the in-game track.
	/// </summary>
	public AudioClip[] musicClips;
	float currentTime;
	bool firstTime = true;

	void Awake(){//Keeps the music controller alive across scene loads
		DontDestroyOnLoad(this);
	}

	void Start () {
		currentTime = musicClips[0].length;
	}


	void Update () {
		if (firstTime && !audio.isPlaying) { //Starts the menu music the first time
			audio.clip = musicClips[1];
			audio.loop = true;
			audio.Play();
			firstTime = false;
		}
	}
	
		public void ChangeToInGame() { //Changes to ingame music
				float currentTime = audio.time; //saves time played
			
			
			audio.clip = musicClips[2];
		
			audio.Play();
		// Set after Play, because assigning a new clip resets the playback position to zero.
		audio.time = currentTime; //Resumes song
	}
	
	public void ChangeToMenu() { 

		float currentTime = audio.time;
		
		
		audio.clip = musicClips[1];
		
		audio.Play();
		
		
		audio.time = currentTime;

	}
}
