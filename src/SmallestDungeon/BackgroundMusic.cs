using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.SmallestDungeon
{
	/// <summary>
	/// Plays a background music clip through the sound manager
	/// </summary>
	public class BackgroundMusic : PersistentHumbleSingleton<BackgroundMusic>
	{
		/// the music clip to play
		public AudioClip SoundClip;
		/// the object that handles sounds generation and playback
		protected AudioSource _source;
		/// whether the music should loop
		public bool Loop;
		
		/// <summary>
		/// The source is built at Start rather than placed in the scene, so the clip and the loop
		/// flag are taken from the inspector values at that moment.
		/// </summary>
		protected virtual void Start ()
		{
			// we initialize our sound source
			_source=gameObject.AddComponent<AudioSource>();
			_source.playOnAwake=false;
			// A spatialBlend of 0 makes the source fully 2D, so the music volume does not depend
			// on where the listener is.
			_source.spatialBlend=0;
			_source.rolloffMode=AudioRolloffMode.Logarithmic;
			_source.loop=Loop;
			_source.clip=SoundClip;
			
			// The source is handed to the sound manager, which takes over its playback.
			PersistentSingleton<SoundManager>.Instance.PlayBackgroundMusic(_source, true);
		}
	}
}
