/*
 * Plays named sounds from an inspector table: Awake maps each AudioStruct name to its index,
 * PlaySound looks it up and can delay the call through DOTween, and PlayIntern picks a clip and
 * plays it on FXSource as a one-shot or on BGMSource as the only clip. A hit sound also plays on
 * each monster death event.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public enum AudioType
	{
		FX,
		BGM,
	}

	[Serializable]
	public struct ClipStruct
	{
		public AudioClip clip;
		public float volume;
		public Vector2 pitchVariation;
	}

	[Serializable]
	public struct AudioStruct
	{
		public string name;	
		public AudioType type;
		public ClipStruct[] clips;

		/// <summary>
		/// The two most recently played clip indices, newest first; set to -1 in Awake.
		/// </summary>
		[HideInInspector]
		public int[] lastIndex;
	}

	public AudioSource BGMSource;
	public AudioSource FXSource;
	public AudioSource ComboSource;

	public AudioStruct[] MyAudios;

	private Dictionary<string, int> _dic = new Dictionary<string, int>();

	void Awake()
	{
		for (int i = 0; i < MyAudios.Length; i++)
		{
			// Dictionary.Add throws on a duplicate name, so names must be unique.
			_dic.Add(MyAudios[i].name, i);
			MyAudios[i].lastIndex = new int[]{-1, -1};
		}
	}
	
	private void Start()
	{
		EventManager.StartListening(EventName.EVENT_MONSTER_DIED, EnemySound);
	}

	public void ButtonPress()
	{
		PlaySound("Button Submit");
	}

	public void ComboStart()
	{
		ComboSource.Play();
	}

	public void ComboStop()
	{
		ComboSource.Stop();
	}
	
	public void PlaySound(string sound, float delay = 0)
	{
		int index;
		if (!_dic.TryGetValue(sound, out index))
		{
			Debug.LogWarning($"Sound {sound} doesn't exist.");
			return;
		}

		if (MyAudios[index].clips.Length <= 0)
			return;
		
		if (delay <= 0)
		{
			PlayIntern(index, sound);
		}
		else
		{
			DOVirtual.DelayedCall(delay, () =>
			{
				PlayIntern(index, sound);
			});
		}
	}

	void PlayIntern(int index, string sound)
	{
		int i;
		// With four or more clips, the pick avoids the last two played: i starts in 0..n-3 and is
		// bumped at most twice, so it stays below n. Example with n=4 and lastIndex {1,0}: a roll
		// of 0 becomes 1, then 2. With fewer clips the pick is free and repeats can happen.
		if (MyAudios[index].clips.Length >= 4)
		{
			i = UnityEngine.Random.Range(0, MyAudios[index].clips.Length - 2);
			if (i == MyAudios[index].lastIndex[0] || i == MyAudios[index].lastIndex[1])
			{
				i++;
				if (i == MyAudios[index].lastIndex[0] || i == MyAudios[index].lastIndex[1])
					i++;
			}

			MyAudios[index].lastIndex[1] = MyAudios[index].lastIndex[0];
			MyAudios[index].lastIndex[0] = i;
		}
		else
		{
			i = UnityEngine.Random.Range(0, MyAudios[index].clips.Length);
		}

		if (MyAudios[index].type == AudioType.FX)
		{
			var fx = FXSource;
			fx.pitch = UnityEngine.Random.Range(MyAudios[index].clips[i].pitchVariation.x, MyAudios[index].clips[i].pitchVariation.y);
			fx.PlayOneShot(MyAudios[index].clips[i].clip, MyAudios[index].clips[i].volume);
		}
		else
		{
			var bgm = BGMSource;
			// Stopping first makes the new clip replace any music already playing.
			bgm.Stop();
			bgm.clip = MyAudios[index].clips[i].clip;
			bgm.pitch = UnityEngine.Random.Range(MyAudios[index].clips[i].pitchVariation.x, MyAudios[index].clips[i].pitchVariation.y);
			bgm.volume = MyAudios[index].clips[i].volume;
			bgm.Play();
		}
	}

	private void EnemySound(params object[] idgaf)
	{
		PlaySound("EnemyHit");
	}
	
	private void OnDestroy()
	{
		EventManager.StopListening(EventName.EVENT_MONSTER_DIED, EnemySound);
	}
}
