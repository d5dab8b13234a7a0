/*
 * A swappable seedling that can carry a special type, which shows an overlay sprite and fires a
 * pooled effect when it pops. It registers itself with the SeedlingSwapController singleton while
 * enabled and reads that controller's coin chance whenever it is reused or respawned. Movement,
 * scaling and fading are started through SeedlingBase interpolation helpers, and each coroutine
 * here polls IsInterpolatingPosition or IsInterpolatingScale every frame until the motion ends.
 * The special state is cleared each time the object leaves or returns to the pool, so a recycled
 * seedling starts plain.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

// represents a seedling that the user can swap with another.
public class SeedlingSwapper : SeedlingBase 
{
	[SerializeField]
	private SpriteRenderer   _specialSprite          = null;
	[SerializeField]
	private AudioSource      _sfxMakeSpecial         = null;
	[SerializeField]
	private AnimationCurve   _pulseScale             = new AnimationCurve();
	[SerializeField]
	private AnimationCurve   _disappearScale         = new AnimationCurve();
	[SerializeField]
	private AnimationCurve   _popInScale             = new AnimationCurve();
	[SerializeField]
	private AnimationCurve   _absorbedScaleCurve     = new AnimationCurve();
	[SerializeField]
	private float            _dropSpeed              = 15.0f;
	[SerializeField]
	private float			 _bounceScale			 = 0.33f;

	[SerializeField]
	private List<SpecialSeedlingData>	_specialSeedlingData = new List<SpecialSeedlingData>();


	/// <summary>
	/// Stays None until MakeSpecial finds a matching entry in _specialSeedlingData; the overlay
	/// sprite is shown only while this is not None.
	/// </summary>
	private SpecialSeedling _specialSeedlingState = SpecialSeedling.None;

	/// <summary>
	/// Resolved through the singleton on every access, so it can be null (Unity-null) when no
	/// controller exists, which the enable and disable handlers check for.
	/// </summary>
	private SeedlingSwapController controller
	{
		get
		{
			return SeedlingSwapController.Instance;
		}
	}

	public SpecialSeedling SpecialSeedlingState
	{
		get
		{
			return _specialSeedlingState;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Hides the overlay for a fresh seedling, since the state starts as None.
		_specialSprite.enabled = _specialSeedlingState != SpecialSeedling.None;

		// setup some pools right away
		foreach(SpecialSeedlingData data in _specialSeedlingData)
		{
			if(data.vfx)
			{             
				// Each configured effect prefab gets a pool of five ahead of time, which Pop later
				// draws from through Spawn.
				data.vfx.CreatePool(5);
			}
		}
	}

	protected override void Start()
	{
		base.Start();
		
		SetBee();
	}

	public override void OnReturnToPool()
	{
		base.OnReturnToPool();

		// reset our jazz
		_specialSeedlingState = SpecialSeedling.None;
		// Clearing the state first makes this evaluate to false, so the overlay is hidden before
		// the object sits in the pool.
		_specialSprite.enabled = _specialSeedlingState != SpecialSeedling.None;
	}

    public override void OnRemovedFromPool()
    {
        // Coins are rolled again with the controller's chance, so a reused seedling does not keep
        // its previous coin result.
        base.OnRemovedFromPool();

        // randomize
        RandomizeCoins(controller._chanceForCoin);

        // reset our jazz
        _specialSeedlingState = SpecialSeedling.None;
    }	

	private void OnEnable()
	{     
		// add ourselves to the controller
		if(controller)
		{
			// Registration follows the enabled state, so disabled or pooled seedlings drop out of
			// the controller's set until re-enabled.
			controller.AddSeedling(this);  
		}   
	}

	private void OnDisable()
	{
		// remove ourselves from the controller
		if(controller)
		{
			controller.RemoveSeedling(this);
		}        
	}  

	/// <summary>
	/// A type with no entry in _specialSeedlingData leaves the seedling unchanged; with duplicate
	/// entries only the first match is used.
	/// </summary>
	public void MakeSpecial(SpecialSeedling inType)
	{
		// find the proper data
		var data = _specialSeedlingData.Where(entry => entry.type == inType).FirstOrDefault();
		if(data != null)
		{
			_specialSprite.sprite = data.sprite;
			_specialSprite.enabled = true;
			_specialSeedlingState = data.type;
			_specialSprite.enabled = _specialSeedlingState != SpecialSeedling.None;
		}
	}

	public void MakeSelected()
	{

	}

	public void MakeUnselected()
	{

	}

	/// <summary>
	/// The special effect only runs when the state is not None, a matching entry exists and it has
	/// an effect prefab; base.Pop runs in every case.
	/// </summary>
	public override void Pop(float orderPct = -1f, bool recycle = false)
	{
		// do special stuff if neededed
		if(SpecialSeedlingState != SpecialSeedling.None)
		{
			// find the proper data
			var data = _specialSeedlingData.Where(entry => entry.type == SpecialSeedlingState).FirstOrDefault();
			if(data != null)
			{        
				// special vfx?
				GameObject vfx = data.vfx;
				if(vfx)
				{
					// spawn
					GameObject spawned = vfx.Spawn();
					if(spawned)
					{
						spawned.transform.position = transform.position;
						spawned.transform.localRotation = vfx.transform.localRotation;

						// change color
						ParticleSystem [] systems = spawned.GetComponentsInChildren<ParticleSystem>(true);
						foreach(ParticleSystem system in systems)
						{
							// Every particle system in the spawned effect, including inactive
							// children, is tinted with this seedling's own color.
							system.startColor = Color.ToUnityColor();
						}

						// shake camera
						controller.SwapperShakeCamera(2.0f);
					}
				}
			}
		}
		
		base.Pop(orderPct, recycle);
	}

	public  void DropToPosition(Vector2 inPosition)
	{
        StartCoroutine(DropToPosition_Coroutine(inPosition));
	}

    private IEnumerator DropToPosition_Coroutine(Vector2 inPosition)
    {
        // Moves at _dropSpeed rather than over a fixed time, so a longer drop takes proportionally
        // longer.
        InterpolateToPositionWithSpeed(InterpolationTarget.Seedling, inPosition, _dropSpeed);
        while (IsInterpolatingPosition())
        {
            yield return null;
        }
        
        // bounce, baby
        SpringPush(Vector2.up * _bounceScale);
	}

	public  void AbsorbInto(SeedlingSwapper inOther)
	{
		StartCoroutine(AbsorbInto_Coroutine(inOther));
	}

    /// <summary>
    /// Movement, fade and sprite scale all follow _absorbedScaleCurve, and the travel time equals
    /// that curve's duration so all three finish together. The target position is read once at the
    /// start, so this seedling does not follow the other if it moves. When the scale ends, the
    /// state is reset and the object goes back to the pool.
    /// </summary>
    private IEnumerator AbsorbInto_Coroutine(SeedlingSwapper inOther)
    {
		// we need to get faster and smaller over our animation curve

		// get the scale duration
		float scaleDuration = Utilities.GetDuration(_absorbedScaleCurve);

        // start moving toward the other
		InterpolateToPositionWithTime(InterpolationTarget.Seedling, inOther.transform.position.ToVector2(), scaleDuration);

		// start hiding
		Fade(_absorbedScaleCurve);

		// wait for scale
		Scale(InterpolationTarget.Sprite, _absorbedScaleCurve);
		while(IsInterpolatingScale())
		{
			yield return null;
		}

		// return
		OnReturnToPool();
		this.Recycle<SeedlingSwapper>();

    }
	
	public void DoPopIn()
	{
		// do the scale
		Scale(InterpolationTarget.Sprite, _popInScale);

		if(_sfxMakeSpecial)
		{
			_sfxMakeSpecial.Play();
		}
	}

	public void DoPulse()
	{
		// do the scale
		Scale(InterpolationTarget.Sprite, _pulseScale);
	}

	/// <summary>
	/// Starts the sequence immediately and also returns the same enumerator that is already
	/// running.
	/// </summary>
	public System.Collections.IEnumerator DespawnAndRespawn(Vector3 inReappearPosition, Vector3 inFallToPosition, SeedlingColor inNewColor, bool inDoShrinkFirst = true)
	{
        var coroutine = DespawnAndRespawn_Coroutine(inReappearPosition, inFallToPosition, inNewColor, inDoShrinkFirst);
        StartCoroutine(coroutine);
        return coroutine;
    }

	/// <summary>
	/// With inDoShrinkFirst false the seedling jumps straight to the reappear position without the
	/// disappear animation. The sprite scale is restored to BaseSpriteScale before moving, because
	/// the shrink leaves it at the curve's end value. Color and coins are reassigned while off
	/// position, then the seedling falls to inFallToPosition at _dropSpeed.
	/// </summary>
	private IEnumerator DespawnAndRespawn_Coroutine(Vector3 inReappearPosition, Vector3 inFallToPosition, SeedlingColor inNewColor, bool inDoShrinkFirst)
	{
		// only shrink if we need to
		if(inDoShrinkFirst)
		{
			// scale....
			Scale(InterpolationTarget.Sprite, _disappearScale);
			while(IsInterpolatingScale())
			{
				yield return null;
			}
		}

		// move to position
		spriteTransform.localScale = BaseSpriteScale;
		transform.position = inReappearPosition;
		SetColor(inNewColor);

		// change to gold coin?
		RandomizeCoins(controller._chanceForCoin);

		// pop back in
		InterpolateToPositionWithSpeed(InterpolationTarget.Seedling, inFallToPosition, _dropSpeed);
		while(IsInterpolatingPosition())
		{
			yield return null;
		}
	}

	/// <summary>
	/// Inspector entry pairing a special type with its overlay sprite and optional pop effect
	/// prefab.
	/// </summary>
	[Serializable]
	private class SpecialSeedlingData
	{
		public SpecialSeedling type;
		public Sprite   sprite;
		public GameObject vfx;
	}


}
