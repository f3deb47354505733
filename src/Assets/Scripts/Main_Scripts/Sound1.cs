/*
 * Each clip property passes its own name (through CallerMemberName) to Clip or Clips, so the
 * property name is the resource name, and renaming a property changes the file it loads. Both
 * helpers look the name up in loaded first and call Resources.Load only on a miss, storing the
 * result under that name. The single Sound1 is made on the first read of instance.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

// The gameplay sound clips, played through AudioController.sfx; each is Resources "Audio/SFX/Sound1/<name>"
// (combo0..combo9 for the combo counts, middleAttackEffect0..6 for the elements).
public class Sound1
{
	static Sound1 _instance;

	public static Sound1 instance
	{
		get
		{
			if (_instance == null) _instance = new Sound1();
			return _instance;
		}
	}

	public AudioClip attackNumberJump { get { return Clip(); } }
	public AudioClip bossAppear { get { return Clip(); } }
	public AudioClip[] combo { get { return Clips(10); } }
	public AudioClip dropCard { get { return Clip(); } }
	public AudioClip dropMoney { get { return Clip(); } }
	public AudioClip eat5Gem { get { return Clip(); } }
	public AudioClip footStep { get { return Clip(); } }
	public AudioClip gameOver { get { return Clip(); } }
	public AudioClip godFinger { get { return Clip(); } }
	public AudioClip hpRecover { get { return Clip(); } }
	public AudioClip instantKill { get { return Clip(); } }
	public AudioClip[] middleAttackEffect { get { return Clips(Element.numOfElement); } }
	public AudioClip mitigateDefenceEachRound { get { return Clip(); } }
	public AudioClip monsterDie { get { return Clip(); } }
	public AudioClip moveGem { get { return Clip(); } }
	public AudioClip pickUpCard { get { return Clip(); } }
	public AudioClip poisonEachRound { get { return Clip(); } }
	public AudioClip readyActiveSkill { get { return Clip(); } }
	public AudioClip rebirth { get { return Clip(); } }
	public AudioClip skill_changeElement { get { return Clip(); } }
	public AudioClip skill_multiplyDamage { get { return Clip(); } }
	public AudioClip skill_retribute { get { return Clip(); } }
	public AudioClip useBasicActiveSkill { get { return Clip(); } }
	public AudioClip victory { get { return Clip(); } }
	public AudioClip warning { get { return Clip(); } }

	// Each clip (or row of clips) is loaded when first asked for.
	readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

	AudioClip Clip([CallerMemberName] string name = null)
	{
		object clip;
		// A missing resource stores null under the name, so TryGetValue finds it afterwards, the
		// load is not tried again, and the caller gets null.
		if (!loaded.TryGetValue(name, out clip)) loaded[name] = clip = Resources.Load<AudioClip>("Audio/SFX/Sound1/" + name);
		return (AudioClip)clip;
	}

	/// <summary>
	/// Every read of a row returns the same cached array, so writing into it changes what later
	/// readers get; count only matters on the first read of a name.
	/// </summary>
	AudioClip[] Clips(int count, [CallerMemberName] string name = null)
	{
		object clips;
		if (!loaded.TryGetValue(name, out clips))
		{
			AudioClip[] row = new AudioClip[count];
			// A missing clip leaves its slot null while the rest of the row still loads.
			for (int i = 0; i < count; i++) row[i] = Resources.Load<AudioClip>("Audio/SFX/Sound1/" + name + i);
			loaded[name] = clips = row;
		}
		return (AudioClip[])clips;
	}
}
