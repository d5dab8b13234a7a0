/*
 * Drives a seedling character's SmoothMoves bone animation. Awake places a payload prefab under
 * the Pivot child. Start plays Idle and picks a random color if none was set. Every frame it falls
 * back to Idle whenever no clip is playing. Playback and tinting go through the lazily found
 * BoneAnimation and do nothing while it is missing or inactive, and delayed plays share one named
 * coroutine, so a newer delayed request replaces a pending one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class AnimatedSeedling : MonoBehaviour
{
	[SerializeField] private GameObject _smoothMovesPayloadPrefab;								// Prefab associated with Seedling SmoothMoves payload on first spawning

	/// <summary>
	/// Bundles clip and delay into the single argument the string-started coroutine accepts. As a
	/// struct it is copied per call, so PlayAnimation_Impl can rewrite animation without touching
	/// the caller's value.
	/// </summary>
	private struct AnimOptions
	{
		public SeedlingAnimation animation;
		public float delay;
	}

	private SmoothMoves.BoneAnimation _boneAnimation = null;									// Gameobject's Smoothmoves boneanimation if it has one
	private AnimalType _animalType = default(AnimalType);										// The type of animal this seedling is associated with
	private SeedlingColor _color = default(SeedlingColor);										// Color of this animated seedling
	protected GameObject _payload = null;														// Gameobject with actual mesh geometry in model. Can be replaced

	[SerializeField] private float _smoothMovesScale = 1.0f;

	#region -------------------------<   PROPERTY ACCESSORS   >-------------------------
	/// <summary>
	/// Found on first use, searching inactive children too, then cached, so SetColor or
	/// PlayAnimation can be called before this object's own setup has run.
	/// </summary>
	public SmoothMoves.BoneAnimation boneAnimation {	get {   if( _boneAnimation == null )                        		// Boneanimation property to avoid special spawn order dependencies
																_boneAnimation = gameObject.GetComponentInChildren<SmoothMoves.BoneAnimation>( true );
															return _boneAnimation;
														}
	}

	public SeedlingColor Color {	get { return _color; } }
	#endregion -------------------------------------------------------------------------
	

	#region -------------------------<   CALL MANAGEMENT   >-------------------------
	// Called when animated seedling is created. Activate prefab geometry
	protected virtual void Awake()
	{
		SpawnSmoothMovesPayload();
	}

	/// <summary>
	/// Acts only while a prefab is assigned and no payload exists, so repeat calls add nothing. The
	/// copy's scale is the prefab's scale times _smoothMovesScale, e.g. (2,2,1) with 0.5 gives
	/// (1,1,0.5).
	/// </summary>
	protected virtual void SpawnSmoothMovesPayload()
	{
		if( _smoothMovesPayloadPrefab != null &&
			_payload == null )
		{
			Transform root = transform.FindChild( "Pivot" );
			_payload = Instantiate( _smoothMovesPayloadPrefab ) as GameObject;
			_payload.transform.parent = root;
			Utilities.DefaultLocalPR( _payload.transform );
			_payload.transform.localScale = _smoothMovesPayloadPrefab.transform.localScale * _smoothMovesScale;
		}
	}

	protected virtual void Start()
	{
		PlayAnimation( SeedlingAnimation.Idle );
		// A color set before Start is kept. Only a None color gets a random one.
		if( Color == SeedlingColor.None )
			SetColor( Utilities.RandomElement( RenraLiaUtilities.Colors ) );
	}

	protected virtual void Update()
	{
		AutomaticallyUpdateAnimation();
	}

	/// <summary>
	/// Runs every frame, so any clip that finishes, such as a one-shot reaction, is followed by
	/// Idle on the next Update.
	/// </summary>
	protected virtual void AutomaticallyUpdateAnimation()
	{
		// Automatic logic: Make it pretend to breathe when its not doing anything else
		if( boneAnimation &&
			boneAnimation.isPlaying == false )
		{
			PlayAnimation( SeedlingAnimation.Idle );
		}
	}

	[ContextMenu( "SetRandomColor" )]
	public void SetRandomColor()
	{
		SetColor( Utilities.RandomElement( RenraLiaUtilities.Colors ) );
	}

	public void SetColor( SeedlingColor inColor )
	{
		// The color is stored even when the bone animation is missing or inactive, so Color and
		// Start's None check still see it; only the tint waits for an active animation.
		_color = inColor;
		if( boneAnimation &&
			Utilities.GetActiveInHierarchy( boneAnimation ) )
		{
			// If nothing is playing, Idle is started before the four named bones are tinted.
			if( boneAnimation.isPlaying == false )
				PlayAnimation( SeedlingAnimation.Idle );

			Color c = RenraLiaUtilities.ToUnityColor( inColor );
			boneAnimation.SetBoneColor( "Body", c, 1.0f );
			boneAnimation.SetBoneColor( "Stem", c, 1.0f );
			boneAnimation.SetBoneColor( "LeftEyelid", c, 1.0f );
			boneAnimation.SetBoneColor( "RightEyelid", c, 1.0f );
		}
	}

	public bool IsPlaying( SeedlingAnimation inAnimation )
	{
		if( boneAnimation &&
			Utilities.GetActiveInHierarchy( boneAnimation ) )
		{
			// Happy has no clip of its own; it counts as playing when either Happy1 or Happy2 is,
			// matching the random pick in PlayAnimation_Impl.
			if( inAnimation == SeedlingAnimation.Happy )
			{
				bool happy1Playing = boneAnimation.IsPlaying( RenraLiaUtilities.ToClipNameString( SeedlingAnimation.Happy1 ) );
				bool happy2Playing = boneAnimation.IsPlaying( RenraLiaUtilities.ToClipNameString( SeedlingAnimation.Happy2 ) );
				return ( happy1Playing || happy2Playing );
			}
			else
			{
				return boneAnimation.IsPlaying( RenraLiaUtilities.ToClipNameString( inAnimation ) );
			}
		}
		return false;
	}

	public void PlayAnimation( SeedlingAnimation inAnimation, float inDelay = 0.0f )
	{
		if( boneAnimation &&
			Utilities.GetActiveInHierarchy( boneAnimation ) )
		{
			AnimOptions animOptions = new AnimOptions();
			animOptions.animation = inAnimation;
			animOptions.delay = inDelay;

			// A delay above zero goes through the coroutine, and zero or less plays at once.
			if( inDelay > 0.0f )
			{
				// Clear out old PlayAnimation_Coroutine and play new
				StopCoroutine( "PlayAnimation_Coroutine" );
				// Stopping by name only reaches coroutines started by name, so both calls use the
				// string form; stopping first leaves at most one delayed request pending.
				StartCoroutine( "PlayAnimation_Coroutine", animOptions );
			}
			else
			{
				PlayAnimation_Impl( animOptions );
			}
		}
	}

	/// <summary>
	/// PlayAnimation_Impl checks activity again after the wait, so an object deactivated during the
	/// delay plays nothing.
	/// </summary>
	private IEnumerator PlayAnimation_Coroutine( AnimOptions inOptions )
	{
		if( boneAnimation &&
			Utilities.GetActiveInHierarchy( boneAnimation ) )
		{
			if( inOptions.delay > 0.0f )
				yield return new WaitForSeconds( inOptions.delay );

			PlayAnimation_Impl( inOptions );
		}

	}

	private void PlayAnimation_Impl( AnimOptions inOptions )
	{
		if( boneAnimation &&
			Utilities.GetActiveInHierarchy( boneAnimation ) )
		{
			if( inOptions.animation == SeedlingAnimation.Happy )
			{
				// Resolved at play time, so each Happy request draws Happy1 or Happy2 anew.
				inOptions.animation = Utilities.RandomBool() ? SeedlingAnimation.Happy1 : SeedlingAnimation.Happy2;
			}

			string clip = RenraLiaUtilities.ToClipNameString( inOptions.animation );
			int clipIndex = boneAnimation.GetAnimationClipIndex( clip );

			// A negative index means this BoneAnimation has no clip by that name, so an error is
			// logged instead.
			if( clipIndex >= 0 )
			{
				boneAnimation.Play( clip );
			}
			else
			{
				Debug.LogError( "Unable to play animation with name " + clip + " as it does not appear to exist." );
			}
		}
	}
	#endregion -------------------------------------------------------------------------

	/// <summary>
	/// Hides the Stem bone and swaps the Body sprite and five mouth sprites for bunny versions in
	/// BasicSeedlingAtlas.
	/// </summary>
	[ContextMenu("SetBunny")]
	public void SetBunny()
	{
		// Stem
		boneAnimation.HideBone("Stem", true);
		// Body
		boneAnimation.SwapTexture("BasicSeedlingAtlas", "Body", "BasicSeedlingAtlas", "bunny-Body");
		// Mouths
		boneAnimation.SwapTexture("TreeAtlas", "mouth-happy-watering-tickle", "BasicSeedlingAtlas", "bunny-mouth-happy-water-tickle");
		boneAnimation.SwapTexture("TreeAtlas", "Mouth-Neutral", "BasicSeedlingAtlas", "bunny-mouth-neutral");
		boneAnimation.SwapTexture("TreeAtlas", "mouth-sunbathing-dancing", "BasicSeedlingAtlas", "bunny-mouth-sunbathing-dancing");
		boneAnimation.SwapTexture("TreeAtlas", "Mouth-Tired-Open", "BasicSeedlingAtlas", "bunny-mouth-tired-open");
		boneAnimation.SwapTexture("TreeAtlas", "mouth-wilt", "BasicSeedlingAtlas", "bunny-mouth-wilt");

		_animalType = AnimalType.Bunny;
	}
	
	/// <summary>
	/// Like SetBunny, but only the Body is swapped, so the default mouths stay.
	/// </summary>
	[ContextMenu("SetBee")]
	public void SetBee()
	{
		// Stem
		boneAnimation.HideBone( "Stem", true );
		// Body
		boneAnimation.SwapTexture("BasicSeedlingAtlas", "Body", "BasicSeedlingAtlas", "bee-Body");
		
		_animalType = AnimalType.Bee;
	}
	
	/// <summary>
	/// Like SetBunny, using the bird sprite names.
	/// </summary>
	[ContextMenu("SetBird")]
	public void SetBird()
	{
		// Stem
		boneAnimation.HideBone("Stem", true);
		// Body
		boneAnimation.SwapTexture("BasicSeedlingAtlas", "Body", "BasicSeedlingAtlas", "bird-Body");
		// Mouths
		boneAnimation.SwapTexture("TreeAtlas", "mouth-happy-watering-tickle", "BasicSeedlingAtlas", "bird-mouth-happy-watering-tickle");
		boneAnimation.SwapTexture("TreeAtlas", "Mouth-Neutral", "BasicSeedlingAtlas", "bird-mouth-neutral");
		boneAnimation.SwapTexture("TreeAtlas", "mouth-sunbathing-dancing", "BasicSeedlingAtlas", "bird-mouth-sunbathing-dancing");
		boneAnimation.SwapTexture("TreeAtlas", "Mouth-Tired-Open", "BasicSeedlingAtlas", "bird-mouth-tired-open");
		boneAnimation.SwapTexture("TreeAtlas", "mouth-wilt", "BasicSeedlingAtlas", "bird-mouth-wilt");

		_animalType = AnimalType.Bird;
	}
}
