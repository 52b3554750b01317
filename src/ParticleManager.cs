/*
 * Plays particle effects at positions that callers pass in, using a fixed set of effect objects
 * that sit as named children of this object. Awake looks up each object once by name and caches
 * its particle system, so every other method relies on Awake having run and on those child names
 * existing. Each effect has one instance: an Activate call moves that instance to the given point
 * and plays it, and the Deactivate and Stop calls halt the effects that keep running. Rain works
 * differently: its systems sit under the game-scene main camera, their authored emission rates are
 * saved at startup, and the rain methods switch emission on or off or ramp it between zero and
 * those saved rates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Class for keeping track of all particle systems
public class ParticleManager : MonoBehaviour 
{
	#region Particle System Variables
	#region Effect Particle Variables
	GameObject Mon_FX_Explode;
	ParticleSystem MonFX_Explode_ParticleSystem;

	GameObject Mon_FX_Explode_Mid;
	ParticleSystem Mon_FX_Explode_Mid_ParticleSystem;

	GameObject Lum_FX_Birth;
	ParticleSystem Lum_FX_Birth_ParticleSystem;

	GameObject Lum_FX_Particles_Implode;
	ParticleSystem Lum_FX_Particles_Implode_ParticleSystem;

	GameObject Lum_FX_Bonus_Explode;
	ParticleSystem Lum_FX_Bonus_Explode_ParticleSystem;

	GameObject Lum_FX_Death;
	ParticleSystem Lum_FX_Death_ParticleSystem;

	GameObject Companion_FX_Death;
	ParticleSystem Companion_FX_Death_ParticleSystem;

	GameObject Particle_Ground_Hit;
	ParticleSystem Particle_Ground_Hit_ParticleSystem;

	GameObject SmallStar_Explode;
	ParticleSystem SmallStar_Explode_ParticleSystem;

	GameObject BigStar_Explode;
	ParticleSystem BigStar_Explode_ParticleSystem;

	#endregion
	#region Electricity Effect Variables

	// Rain variables

	GameObject HeavyRain;
	ParticleSystem HeavyRain_ParticleSystem;
	ParticleSystem HeavyBounce_ParticleSystem;
	/// <summary>
	/// These hold the rates as set in the scene, read in Awake before any code changes them; the
	/// live emissionRate is overwritten with 0 or a scaled value during fades, so these are the
	/// only record of full strength.
	/// </summary>
	float _heavyRainEmissionRate; // original emission rate
	float _heavyBounceEmissionRate;
	// Snow variables
	GameObject HeavySnow;
	ParticleSystem HeavySnow_ParticleSystem;
	float _heavySnowEmissionRate;

	GameObject LightRain;
	ParticleSystem LightRain_ParticleSystem;
	ParticleSystem LightBounce_ParticleSystem;
	float _lightRainEmissionRate;
	float _lightBounceEmissionRate;

	#endregion

	GameObject Boss_Hit;
	ParticleSystem Boss_Hit_ParticleSystem;

	GameObject LumGroundHitExplosion;
	ParticleSystem LumGroundHitExplosion_ParticleSystem;

	/// <summary>
	/// A legacy ParticleEmitter with no Play call, so it is driven by switching its emit flag, as
	/// Activate_LumGroundHit_Explode does.
	/// </summary>
	ParticleEmitter Lum_CastParticleEmitter;

	GameObject HitToLum;
	ParticleSystem HitToLum_ParticleSystem;
	
	GameObject Egg_Explode;
	ParticleSystem Egg_Explode_ParticleSystem;
	
	GameObject Boss_GettingHit;
	ParticleSystem Boss_GettingHit_ParticleSystem;
	
	GameObject Boss_Die;
	ParticleSystem Boss_Die_ParticleSystem;
	
	GameObject MaskedBoss_BrickCrash;
	ParticleSystem MaskedBoss_BrickCrash_ParticleSystem;
	
	GameObject MaskedBoss_BrickCrash2;
	ParticleSystem MaskedBoss_BrickCrash_ParticleSystem2;
	
	GameObject RockfromGround;
	/// <summary>
	/// Filled with RockfromGround1 to RockfromGround4 in that order, so index 0 is RockfromGround1;
	/// the GameObject field above keeps only the last one found.
	/// </summary>
	List<ParticleSystem> RockfromGround_ParticleSystem;
	
	GameObject CrystalFromGround;
	/// <summary>
	/// Filled with CrystalsFromGround1 to CrystalsFromGround5 in order; note the plural name in the
	/// scene against the singular field name.
	/// </summary>
	List<ParticleSystem> CrystalFromGround_ParticleSystem;
	
	GameObject CrawlerSpit;
	ParticleSystem CrawlerSpit_ParticleSystem;
	
	GameObject BubbleEnlarge;
	ParticleSystem BubbleEnlarge_ParticleSystem;
	
	GameObject CrystalCrash;
	ParticleSystem CrystalCrash_ParticleSystem;
	
	GameObject RockCrash;
	ParticleSystem RockCrash_ParticleSystem;

	// particle system for the magnetizm pack gem
	public ParticleSystem MagnetEffect;

	#endregion
	
	#region Utility Methods

	/// <summary>
	/// FindChild returns null for a missing name, and calling .gameObject on it throws, so each
	/// name here must match the hierarchy exactly or Awake stops partway and later fields stay
	/// null.
	/// </summary>
	void Awake()
	{
		Mon_FX_Explode = transform.FindChild("Mon_FX_Explode").gameObject;
		// For the effects from here to BigStar_Explode, the particle system is the first child of
		// the found object; Activate moves the parent, and the child follows through the
		// hierarchy.
		MonFX_Explode_ParticleSystem = Mon_FX_Explode.transform.GetChild(0).particleSystem;

		Mon_FX_Explode_Mid = transform.FindChild("Mon_FX_Explode_Mid").gameObject;
		Mon_FX_Explode_Mid_ParticleSystem = Mon_FX_Explode_Mid.transform.GetChild(0).particleSystem;

		Lum_FX_Birth = transform.FindChild("Lum_FX_Birth").gameObject;
		Lum_FX_Birth_ParticleSystem = Lum_FX_Birth.transform.GetChild(0).particleSystem;

		Lum_FX_Particles_Implode = transform.FindChild("Lum_FX_Particles_Implode").gameObject;
		Lum_FX_Particles_Implode_ParticleSystem = Lum_FX_Particles_Implode.transform.GetChild(0).particleSystem;

		Lum_FX_Bonus_Explode = transform.FindChild("Lum_FX_Bonus_Explode").gameObject;
		Lum_FX_Bonus_Explode_ParticleSystem = Lum_FX_Bonus_Explode.transform.GetChild(0).particleSystem;

		Lum_FX_Death = transform.FindChild("Lum_FX_Death").gameObject;
		Lum_FX_Death_ParticleSystem = Lum_FX_Death.transform.GetChild(0).particleSystem;

		Companion_FX_Death = transform.FindChild("Companion_FX_Death").gameObject;
		Companion_FX_Death_ParticleSystem = Companion_FX_Death.transform.GetChild(0).particleSystem;

		Particle_Ground_Hit = transform.FindChild("particle_groundHit").gameObject;
		Particle_Ground_Hit_ParticleSystem = Particle_Ground_Hit.transform.GetChild(0).particleSystem;

		SmallStar_Explode = transform.FindChild("SmallStar_Explode").gameObject;
		SmallStar_Explode_ParticleSystem = SmallStar_Explode.transform.GetChild(0).particleSystem;

		BigStar_Explode = transform.FindChild("BigStar_Explode").gameObject;
		BigStar_Explode_ParticleSystem = BigStar_Explode.transform.GetChild(0).particleSystem;

		Boss_Hit = transform.FindChild("Boss_Hit").gameObject;
		// From here on, the particle system sits on the found object itself and not on a child.
		Boss_Hit_ParticleSystem = Boss_Hit.particleSystem;

		LumGroundHitExplosion = transform.FindChild("LumGroundHitExplosion").gameObject;
		LumGroundHitExplosion_ParticleSystem = LumGroundHitExplosion.particleSystem;
		// The second child of the explosion object carries the legacy emitter; GetChild(1) needs
		// at least two children.
		Lum_CastParticleEmitter = LumGroundHitExplosion.transform.GetChild(1).particleEmitter;

		// Rain is found under the main camera object held by Accessor, not under this object;
		// child 1 fills the rain field and child 0 fills the bounce field.
		HeavyRain = Accessor.GameSceneMainCamera.transform.FindChild("HeavyRain_Particle").gameObject;
		HeavyRain_ParticleSystem = HeavyRain.transform.GetChild(1).particleSystem;
		HeavyBounce_ParticleSystem = HeavyRain.transform.GetChild(0).particleSystem;
		// Rates must be read before emission is switched off and before any rain method writes to
		// emissionRate, or the full-strength values would be lost.
		_heavyRainEmissionRate = HeavyRain_ParticleSystem.emissionRate;
		_heavyBounceEmissionRate = HeavyBounce_ParticleSystem.emissionRate;
		// Rain starts with emission off, so nothing falls until an Activate_Rain call.
		HeavyRain_ParticleSystem.enableEmission = false;
		HeavyBounce_ParticleSystem.enableEmission = false;

		LightRain = Accessor.GameSceneMainCamera.transform.FindChild("LightRain_Particle").gameObject;
		LightRain_ParticleSystem = LightRain.transform.GetChild(1).particleSystem;
		LightBounce_ParticleSystem = LightRain.transform.GetChild(0).particleSystem;
		_lightRainEmissionRate = LightRain_ParticleSystem.emissionRate;
		_lightBounceEmissionRate = LightBounce_ParticleSystem.emissionRate;
		LightRain_ParticleSystem.enableEmission = false;
		LightBounce_ParticleSystem.enableEmission = false;

		HitToLum = transform.FindChild("HitToLum").gameObject;
		HitToLum_ParticleSystem = HitToLum.particleSystem;

		Egg_Explode = transform.FindChild("Egg_Explode").gameObject;
		Egg_Explode_ParticleSystem = Egg_Explode.particleSystem;

		Boss_GettingHit = transform.FindChild("Boss_GettingHit").gameObject;
		Boss_GettingHit_ParticleSystem = Boss_GettingHit.particleSystem;

		Boss_Die = transform.FindChild("Boss_Die").gameObject;
		Boss_Die_ParticleSystem = Boss_Die.particleSystem;

		MaskedBoss_BrickCrash = transform.FindChild("MaskedBoss_BrickCrash").gameObject;
		MaskedBoss_BrickCrash_ParticleSystem = MaskedBoss_BrickCrash.particleSystem;

		MaskedBoss_BrickCrash2 = transform.FindChild("MaskedBoss_BrickCrash2").gameObject;
		MaskedBoss_BrickCrash_ParticleSystem2 = MaskedBoss_BrickCrash2.particleSystem;
		
		RockfromGround_ParticleSystem = new List<ParticleSystem>();
		// i runs from 1 to 4, which gives four entries at indices 0 to 3.
		for(int i = 1; i < 5; ++i)
		{
			RockfromGround = transform.FindChild("RockfromGround"+i).gameObject;
			RockfromGround_ParticleSystem.Add (RockfromGround.particleSystem);
		}
		
		CrystalFromGround_ParticleSystem = new List<ParticleSystem>();
		// i runs from 1 to 5, which gives five entries at indices 0 to 4.
		for(int i = 1; i < 6; ++i)
		{
			CrystalFromGround = transform.FindChild("CrystalsFromGround"+i).gameObject;
			CrystalFromGround_ParticleSystem.Add (CrystalFromGround.particleSystem);
		}
		
		CrawlerSpit = transform.FindChild("CrawlerBossSpit").gameObject;
		CrawlerSpit_ParticleSystem = CrawlerSpit.particleSystem;
		
		BubbleEnlarge = transform.FindChild("CrawlerBubbleEnlarge").gameObject;
		BubbleEnlarge_ParticleSystem = BubbleEnlarge.particleSystem;
		
		CrystalCrash = transform.FindChild("Crystal_Crash").gameObject;
		CrystalCrash_ParticleSystem = CrystalCrash.particleSystem;
		
		RockCrash = transform.FindChild("Rock_Crash").gameObject;
		RockCrash_ParticleSystem = RockCrash.particleSystem;
	}

	#region Effect Particle Methods
	/// <summary>
	/// Same pattern as the other Activate methods: move the single shared instance, then Play it.
	/// </summary>
	public void Activate_Mon_FX_Explode(Vector3 particleSource)
	{
		Mon_FX_Explode.transform.position = particleSource;
		MonFX_Explode_ParticleSystem.Play();
	}


	public void Activate_Mon_FX_Explode_Mid(Vector3 particleSource)
	{
		Mon_FX_Explode_Mid.transform.position = particleSource;
		Mon_FX_Explode_Mid_ParticleSystem.Play();
	}

	public void Activate_Lum_FX_Birth(Vector3 particleSource)
	{
		Lum_FX_Birth.transform.position = particleSource;
		Lum_FX_Birth_ParticleSystem.Play();
	}

	public void Activate_Lum_FX_Particles_Implode(Vector3 particleSource)
	{
		Lum_FX_Particles_Implode.transform.position = particleSource;
		Lum_FX_Particles_Implode_ParticleSystem.Play();
	}

	public void Activate_Lum_Bonus_Explode(Vector3 particleSource)
	{
		Lum_FX_Bonus_Explode.transform.position = particleSource;
		Lum_FX_Bonus_Explode_ParticleSystem.Play();
	}

	public void Activate_Lum_Death_Explode(Vector3 particleSource)
	{
		Lum_FX_Death.transform.position = particleSource;
		Lum_FX_Death_ParticleSystem.Play();
	}

	public void Activate_Companion_Death_Explode(Vector3 particleSource)
	{
		Companion_FX_Death.transform.position = particleSource;
		Companion_FX_Death_ParticleSystem.Play();
	}

	public void Activate_Particle_Ground_Hit(Vector3 particleSource)
	{
		Particle_Ground_Hit.transform.position = particleSource;
		Particle_Ground_Hit_ParticleSystem.Play();
	}

	public void Activate_SmallStar_Explode(Vector3 particleSource)
	{
		SmallStar_Explode.transform.position = particleSource;
		SmallStar_Explode_ParticleSystem.Play();
	}

	public void Activate_BigStar_Explode(Vector3 particleSource)
	{
		BigStar_Explode.transform.position = particleSource;
		BigStar_Explode_ParticleSystem.Play();
	}

	#region Boss And Stage Particles
	public void Activate_Boss_Hit(Vector3 particleSource)
	{
		// Vector3 is a struct, so this changes only the local copy: the effect plays 5 units
		// further along z than the given point, and the caller's vector is unchanged.
		particleSource.z += 5;
		Boss_Hit.transform.position = particleSource;
		Boss_Hit_ParticleSystem.Play();
	}
	/// <summary>
	/// Only Boss_Hit and Boss_GettingHit among the single effects have a Deactivate method; it
	/// calls Stop on that one system.
	/// </summary>
	public void Deactivate_Boss_Hit()
	{
		Boss_Hit_ParticleSystem.Stop();
	}
	public void Activate_HitToLum(Vector3 particleSource)
	{
		HitToLum.transform.position = particleSource;
		HitToLum_ParticleSystem.Play();
	}
	
	public void Activate_Egg_Explode(Vector3 particleSource)
	{
		Egg_Explode.transform.position = particleSource;
		Egg_Explode_ParticleSystem.Play();
	}
	
	public void Activate_Boss_GettingHit(Vector3 particleSource)
	{
		Boss_GettingHit.transform.position = particleSource;
		Boss_GettingHit_ParticleSystem.Play();
	}
	public void Deactivate_Boss_GettingHit()
	{
		Boss_GettingHit_ParticleSystem.Stop();
	}
	
	public void Activate_Boss_Die(Vector3 particleSource)
	{
		Boss_Die.transform.position = particleSource;
		Boss_Die_ParticleSystem.Play();
	}
	
	public void Activate_BrickCrash(Vector3 particleSource)
	{
		MaskedBoss_BrickCrash.transform.position = particleSource;
		MaskedBoss_BrickCrash_ParticleSystem.Play();
	}

	public void Activate_BrickCrash2(Vector3 particleSource)
	{
		MaskedBoss_BrickCrash2.transform.position = particleSource;
		MaskedBoss_BrickCrash_ParticleSystem2.Play();
	}
	
	public void Activate_RockfromGround(Vector3 particleSource, int order)
	{
		// order selects the instance by index, 0 to 3; any other value makes the List indexer
		// throw ArgumentOutOfRangeException. The system's own transform is moved because it lives
		// on the looked-up object.
		RockfromGround_ParticleSystem[order].transform.position = particleSource;
		RockfromGround_ParticleSystem[order].Play();
	}
	// Crystal from Ground
	public void Activate_CrystalsFromGround(Vector3 particleSource, int order)
	{
		// Valid order values are 0 to 4; Stop_CrystalsFromGround stops all five together.
		CrystalFromGround_ParticleSystem[order].transform.position = particleSource;
		CrystalFromGround_ParticleSystem[order].Play();
	}
	public void Stop_CrystalsFromGround()
	{
		// Stops every crystal instance, whether it was played or not.
		foreach(ParticleSystem each in CrystalFromGround_ParticleSystem)
		{
			each.Stop();
		}
	}
	
	public void Activate_CrystalCrash(Vector3 particleSource)
	{
		CrystalCrash.transform.position = particleSource;
		CrystalCrash_ParticleSystem.Play();
	}
	
	public void Activate_RockCrash(Vector3 particleSource)
	{
		RockCrash.transform.position = particleSource;
		RockCrash_ParticleSystem.Play();
	}
	
	public void Activate_CrawlerSpit(Vector3 particleSource)
	{
		CrawlerSpit.transform.position = particleSource;
		CrawlerSpit_ParticleSystem.Play();
	}
	
	public void Activate_BubbleEnlarge(Vector3 particleSource)
	{
		BubbleEnlarge.transform.position = particleSource;
		BubbleEnlarge_ParticleSystem.Play();
	}

	/// <summary>
	/// Must be started with StartCoroutine; a plain call only builds the iterator, and nothing
	/// moves or plays. The legacy emitter is turned on, left on until the end of the current frame
	/// and then turned off, so it emits for a single frame.
	/// </summary>
	public IEnumerator Activate_LumGroundHit_Explode(Vector3 particleSource)
	{	
		LumGroundHitExplosion.transform.position = particleSource;
		LumGroundHitExplosion_ParticleSystem.Play();
		Lum_CastParticleEmitter.emit = true;
		yield return new WaitForEndOfFrame();
		Lum_CastParticleEmitter.emit = false;
	}
	#endregion

	public void ActivateMagnetEffect()
	{
		// MagnetEffect is public and Awake does not look it up, so it has to be assigned before
		// this call or the one in DeactivateMagnetEffect.
		MagnetEffect.Play();
	}

	public void DeactivateMagnetEffect()
	{
		MagnetEffect.Stop();
	}
	#endregion

	#region Electricity Effect Method
	/// <summary>
	/// Activate rain effect
	/// </summary>
	public void Activate_Rain(bool isHeavy)
	{
		// Instant version: it picks the heavy or light pair and sets both straight to their saved
		// full rates. It turns emission on first because Awake and the deactivate paths switch it
		// off.
		ParticleSystem rainParticle;
		ParticleSystem bounceParticle;
		
		if(isHeavy)
		{
			rainParticle = HeavyRain_ParticleSystem;
			bounceParticle = HeavyBounce_ParticleSystem;
		}
		else
		{
			rainParticle = LightRain_ParticleSystem;
			bounceParticle = LightBounce_ParticleSystem;
		}

		rainParticle.enableEmission = true;
		rainParticle.emissionRate = isHeavy ? _heavyRainEmissionRate : _lightRainEmissionRate;
		rainParticle.Play();
		bounceParticle.enableEmission = true;
		bounceParticle.emissionRate = isHeavy ? _heavyBounceEmissionRate : _lightBounceEmissionRate;
		bounceParticle.Play();
	}
	/// <summary>
	/// Ramps rain in; start it with StartCoroutine. With fixedDeltaTime 0.02 and time 1,
	/// emissionStep is 0.02, so the loop runs 50 times and the scale climbs 0.02, 0.04 and so on up
	/// to about 1.0. The final assignments set the exact saved rates, which absorbs float drift. If
	/// time is 0 or less, the loop is skipped and the rates jump straight to full.
	/// </summary>
	public IEnumerator Activate_Rain(float time, bool isHeavy)
	{
		float curEmissionRate = 0;
		float emissionStep = (1 * Time.fixedDeltaTime) / time;
		
		ParticleSystem rainParticle;
		ParticleSystem bounceParticle;
		float emissionRate;
		
		if(isHeavy)
		{
			rainParticle = HeavyRain_ParticleSystem;
			bounceParticle = HeavyBounce_ParticleSystem;
			emissionRate = _heavyRainEmissionRate;
		}
		else
		{
			rainParticle = LightRain_ParticleSystem;
			bounceParticle = LightBounce_ParticleSystem;
			emissionRate = _lightRainEmissionRate;
		}
		
		rainParticle.enableEmission = true;
		// Starting from 0 means the first visible rate is one step's worth of the full rate.
		rainParticle.emissionRate = 0;
		rainParticle.Play();
		bounceParticle.enableEmission = true;
		bounceParticle.emissionRate = 0;
		bounceParticle.Play();
		while(time > 0)
		{
			curEmissionRate += emissionStep;
			rainParticle.emissionRate = curEmissionRate * emissionRate;
			// The bounce system scales by the same factor against its own saved rate, so both
			// systems reach full strength together.
			bounceParticle.emissionRate = curEmissionRate * (isHeavy ? _heavyBounceEmissionRate : _lightBounceEmissionRate);
			time -= Time.fixedDeltaTime;
			// Each pass waits for the end of the current frame, so the loop advances once per
			// rendered frame while time falls by fixedDeltaTime each pass.
			yield return new WaitForEndOfFrame();
		}
		
		rainParticle.emissionRate = emissionRate;
		bounceParticle.emissionRate = isHeavy ? _heavyBounceEmissionRate : _lightBounceEmissionRate;
	}
	/// <summary>
	/// deactivate rain with ease animation, time is seconds
	/// </summary>
	public IEnumerator Deactivate_Rain(float time, bool isHeavy)
	{
		// Mirror of the ramp-in: the scale starts at 1 and drops by emissionStep on each pass, for
		// example 1.0, 0.98 and so on to about 0 after 50 passes when time is 1 and fixedDeltaTime
		// is 0.02. Emission is then switched off on both systems, immediately if time is 0 or
		// less. The saved rates are left alone, so a later Activate_Rain can restore them.
		float curEmissionRate = 1;
		float emissionStep = (1 * Time.fixedDeltaTime) / time;
		
		ParticleSystem rainParticle;
		ParticleSystem bounceParticle;
		float emissionRate;

		if(isHeavy)
		{
			rainParticle = HeavyRain_ParticleSystem;
			bounceParticle = HeavyBounce_ParticleSystem;
			emissionRate = _heavyRainEmissionRate;
		}
		else
		{
			rainParticle = LightRain_ParticleSystem;
			bounceParticle = LightBounce_ParticleSystem;
			emissionRate = _lightRainEmissionRate;
		}

		while(time > 0)
		{
			curEmissionRate -= emissionStep;
			rainParticle.emissionRate = curEmissionRate * emissionRate;
			bounceParticle.emissionRate = curEmissionRate * (isHeavy ? _heavyBounceEmissionRate : _lightBounceEmissionRate);
			time -= Time.fixedDeltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		rainParticle.enableEmission = false;
		bounceParticle.enableEmission = false;
		
	}
	/// <summary>
	/// Instant stop for the chosen pair: the rain system has emission turned off and its rate set
	/// to 0, and the rates saved in Awake stay unchanged.
	/// </summary>
	public void Deactivate_Rain(bool isHeavy)
	{
		ParticleSystem rainParticle;
		ParticleSystem bounceParticle;
		
		if(isHeavy)
		{
			rainParticle = HeavyRain_ParticleSystem;
			bounceParticle = HeavyBounce_ParticleSystem;
		}
		else
		{
			rainParticle = LightRain_ParticleSystem;
			bounceParticle = LightBounce_ParticleSystem;
		}

		rainParticle.enableEmission = false;
		rainParticle.emissionRate = 0;
		bounceParticle.enableEmission = true;
		bounceParticle.emissionRate = 0;
	}

	#endregion

	#endregion
}
