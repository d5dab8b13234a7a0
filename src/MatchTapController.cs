/*
 * Runs a 6x6 tap-to-match board. Start fills the grid once with SeedlingMatcher instances, which
 * are reused rather than destroyed. Each tap is raycast to a seedling and flood-filled across
 * same-coloured cardinal neighbours; groups of three or more are cleared, and smaller ones cost
 * time and end the spree. Clearing runs in a coroutine under _clearingMatch, which together with
 * the dropping and disappearing checks keeps taps out until the board settles. A hint timer pulses
 * a match after idle time, a polling coroutine reshuffles the board whenever no match exists, and
 * the round ends when the timer reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Globalization;


public partial class MatchTapController : MinigameControllerBase
{
	[SerializeField]
	private SeedlingMatcher		_seedlingTemplate;
	[SerializeField]
	private BoxCollider			_gridArea;
	[SerializeField]
	private float				_timeUntilHint = 5f;
	[SerializeField]
	private float				_timeBonusPerMatchedSeedling = 0.3f; 
	/// <summary>
	/// Group size from which each seedling scores 2 points instead of 1; it is compared against the
	/// integer group count.
	/// </summary>
	[SerializeField]
	private float				matchCountThresholdForDoublePoints = 5f;
	[SerializeField]
	private float				_spreeTimerDuration = 2f;
	/// <summary>
	/// Value returned by GetTimeScale, sampled at elapsed game time: 1 at 0 s, reaching 20 at 360
	/// s.
	/// </summary>
	[SerializeField]
	private AnimationCurve		_timeAccelerationCurve = new AnimationCurve( new Keyframe[]{ new Keyframe(0f, 1f), new Keyframe(360, 20f) } );
	[SerializeField]
	private float				_delayBeforeClearMatch = 0.33f;
	
	public AudioSource			sfx_clearBoard;

	public float _chanceForCoin = 0.3f;
	
	// Private Members
	private Grid<SeedlingMatcher>	 _seedlingGrid = new Grid<SeedlingMatcher>( new GridParameters()
	{
		width = 6,
		height = 6,
	});
	
	
	private float				_timeRemainingUntilHint;
	
	private float				_spreeTimeRemaining;
	/// <summary>
	/// Counts consecutive clears, each made within _spreeTimerDuration of the previous one.
	/// </summary>
	private int					_matchSpree;
	
	private bool				_clearingMatch				= false;
	
	//
	// Lifecycle
	//
	protected override void Awake()
	{
		base.Awake();
		LoadCoinsAndSpawnBoard();
	}
	
	public void LoadCoinsAndSpawnBoard()
	{
		// The file is read on every Awake, and the coinProbability of the first matchABird element
		// is used. If parsing fails, TryParse outputs 0, so _chanceForCoin becomes 0.
		string tXMLText = File.ReadAllText(RoomController.minigameValuesLocalPath);
		XmlDocument xdMinigameValues = new XmlDocument();
		// A null resolver stops the document from fetching external DTDs or entities.
		xdMinigameValues.XmlResolver = null;
		xdMinigameValues.LoadXml(tXMLText);
		
		XmlNodeList tNodeValues = xdMinigameValues.GetElementsByTagName("matchABird"); 
		
		if (tNodeValues != null)
		{
			float chanceForCoin;
			float.TryParse( tNodeValues[0]["coinProbability"].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out chanceForCoin );
			_chanceForCoin = chanceForCoin;
		}
	}

	protected override void Start ()
	{
		base.Start();
		
		// Preinstantiate the SeedlingMatchers for the scene's lifetime.
		for ( int i = 0; i < _seedlingGrid.Width; i++ )
		{
			for ( int j = 0; j < _seedlingGrid.Height; j++ )
			{
				// All 36 instances are created once here; later clears and resets recolour and
				// move them instead of spawning new ones.
				SeedlingMatcher instance = Utilities.Instantiate( _seedlingTemplate );
				instance.InitializeCoins();
				instance.ParentTo( this );
				instance._controller = this;
				
				instance.UpdateName( i, j );
				
				_seedlingGrid.Set( i, j, instance );
			}
		}
		
		// Passing false skips the shrink step for the initial fill.
		ResetGrid( false );

		// The first hint comes after half the normal delay, for example 2.5 s with the default of
		// 5.
		_timeRemainingUntilHint = _timeUntilHint / 2f;
		StartCoroutine( CheckForResetCoroutine() );
		
		StartTimer();
	}
	
	protected override float GetTimeScale()
	{
		return _timeAccelerationCurve.Evaluate( _gameTimeElapsed );
	}
	
	protected override void Update()
	{
		base.Update();
		
		if ( IsPaused )
			return;
		
		if( GetTime() <= 0f )
		{
			StartCoroutine(pManager.TakeScreenshot());
			StopTimer();
			StartCoroutine( MinigameComplete() );
		}
		
		// Hint the player at a match after a certain amount of time has passed
		if ( !AreSeedlingsDropping() )
		{
			// The hint countdown runs only while nothing is dropping. After it fires it restarts
			// at 0.7 s, so the hint keeps pulsing until a clear resets it.
			_timeRemainingUntilHint -= Time.deltaTime;
			
			if ( _timeRemainingUntilHint < 0f )
			{
				HashSet<SeedlingMatcher> matches = FindMatch();
				if ( matches != null )
				{
					foreach( SeedlingMatcher matcher in matches )
					{
						matcher.DoPulse();
					}
				}
				
				_timeRemainingUntilHint = 0.7f;
			}
		}
		
		_spreeTimeRemaining -= Time.deltaTime;
		
		if ( Input.GetMouseButtonDown( 0 ) )
		{
			// If seedlings are moving, don't continue.
			// Also, if seedlings are currently disappearing, don't continue
			if ( AreSeedlingsDropping() || AreSeedlingsDisappearing() || _clearingMatch )
				return;
			
			Ray touchRay = Camera.main.ScreenPointToRay( new Vector3( Input.mousePosition.x, Input.mousePosition.y, 0f ) );
			
			// The first hit in the returned array that has a SeedlingMatcher is handled, and the
			// break below stops after it.
			RaycastHit[] hits = Physics.RaycastAll( touchRay );
			if ( hits != null && hits.Length > 0 )
			{
				foreach( RaycastHit hit in hits )
				{
					// Select seedlings and see if they're part of a match
					SeedlingMatcher selectedSeedling = hit.collider.GetComponent<SeedlingMatcher>();
					
					if ( selectedSeedling == null )
						continue;
					
					PlayTapSFX(0.6f);
					
					HashSet<SeedlingMatcher> match = GetAdjacentMatchSetOf( selectedSeedling );
					if ( match.Count > 2 )
					{
						ClearMatch( match );
					}
					else
					{
						selectedSeedling.DoPulse();
						selectedSeedling.PlayAnimation(SeedlingAnimation.Sad);
						AddTimer( -3 );
						
						// A wrong tap also brings the next hint a third of the delay closer.
						_timeRemainingUntilHint -= _timeUntilHint / 3f;
						
						// Reset the spree
						_spreeTimeRemaining = 0f;
						_matchSpree = 0;
					}

					break;
				}
			}
		}
	}
	
	private bool AreSeedlingsDropping()
	{
		return _seedlingGrid.GetWhere( sb => sb.IsInterpolatingPosition() ).Count() > 0;
	}
	
	private bool AreSeedlingsDisappearing()
	{
		return _seedlingGrid.GetWhere( sb => sb.disappearing ).Count() > 0;
	}
	
	private void ClearMatch( HashSet<SeedlingMatcher> matches )
	{
		StartCoroutine( ClearMatch_Coroutine( matches ));
	}
	
	/// <summary>
	/// Waits a moment, then scores the match: a point a seedling (two from the double-points
	/// count up), its coins, and time; each seedling drops back in with a new colour.
	/// </summary>
	private IEnumerator ClearMatch_Coroutine( HashSet<SeedlingMatcher> matches )
	{
		// The flag is set before the delay, so taps during the wait are ignored.
		_clearingMatch = true;
		yield return new WaitForSeconds( _delayBeforeClearMatch );

		// A clear made while the spree window is still open extends the spree, otherwise the count
		// restarts at 1. For example, with the 2 s default, clears 1.5 s apart make the spree 2.
		_matchSpree = _spreeTimeRemaining > 0f ? _matchSpree + 1 : 1;
		_spreeTimeRemaining = _spreeTimerDuration;
		_timeRemainingUntilHint = _timeUntilHint;
		// Example: 5 seedlings with the threshold at 5 score 2 points each, 10 in total.
		int points = matches.Count >= matchCountThresholdForDoublePoints ? 2 : 1;
		int coinsEarned = 0;
		foreach( SeedlingMatcher seedling in matches )
		{
			Index toIndex = _seedlingGrid.GetIndex( seedling );
			Index fromIndex = toIndex;
			// Each seedling starts 4 + Height (10) rows above its slot, so it falls back in from
			// above the board.
			fromIndex.y += 4 + _seedlingGrid.Height;
			IncrementCoins( seedling.GetCoinCount(), seedling.transform.position );
			coinsEarned += seedling.GetCoinCount();
			IncrementScore( points );
			seedling.DisappearQuickly( GetGridPositionFromIndex( fromIndex ), GetGridPositionFromIndex( toIndex ), RenraLiaUtilities.Colors.RandomElement() );
		}
		if ( coinsEarned > 0 )
			PlayCoinSFX();
		// Example: 4 matched seedlings at 0.3 each add 1.2 s.
		AddTimer( matches.Count * _timeBonusPerMatchedSeedling );
		_clearingMatch = false;
	}
	
	private void ResetGrid( bool doShrinkFirst = true )
	{
		foreach( SeedlingMatcher seedlingMatcher in _seedlingGrid )
		{
			// Replace the seedling with another, randomized over the lifetime of the board,
			// after the current cycle of Popping-Out, drops and dissapear.
			// Then, replace with a new version of the seedling.
			Index toIndex = _seedlingGrid.GetIndex( seedlingMatcher );
			Index fromIndex = toIndex;
			fromIndex.y += 4 + _seedlingGrid.Height;
			
			seedlingMatcher.DisappearSlowly( GetGridPositionFromIndex( fromIndex), GetGridPositionFromIndex( toIndex ), RenraLiaUtilities.Colors.RandomElement(), doShrinkFirst );
		}
	}
	
	private HashSet<SeedlingMatcher> FindMatch()
	{
		// Seedlings that belong to an already searched group are skipped, so each same-colour
		// region is flood-filled once. The first region of three or more in grid order is
		// returned, or null if there is none.
		HashSet<SeedlingMatcher> searched = new HashSet<SeedlingMatcher>();
		
		foreach( SeedlingMatcher matcher in _seedlingGrid )
		{
			if ( searched.Contains( matcher ) )
				continue;
			
			HashSet<SeedlingMatcher> matchSet = GetAdjacentMatchSetOf( matcher );
			if ( matchSet.Count > 2)
			{
				return matchSet;
			}
			
			searched.UnionWith( matchSet );
		}
		
		return null;
	}
	
	//
	// Coroutines
	//
	private IEnumerator CheckForResetCoroutine()
	{
		while( true )
		{
			// Don't check until the board settles from previous Resets or drops.
			if ( !AreSeedlingsDropping() && !IsPaused )
			{
				HashSet<SeedlingMatcher> match = FindMatch();
				if ( match == null )
				{
					UnityEngine.Debug.Log( "No match found on board." );
					sfx_clearBoard.Play();
					ResetGrid( true );
				}
			}

			yield return new UnityEngine.WaitForSeconds( 0.8f );
		}
	}

	//
	// Grid Utilities
	//
	private Vector2 GetGridPositionFromIndex( Index idx )
	{
		return GetGridPositionFromIndex( idx.x, idx.y );
	}
	
	private Vector2 GetGridPositionFromIndex( int i, int j )
	{
		// Get the world position
		Bounds gridArea = _gridArea.bounds;
		
		// The index is interpolated across the collider bounds, where index 0 is min and Width - 1
		// is max. Unclamped lerp extrapolates past the top for spawn rows: j = 12 gives 12/5 = 2.4
		// board heights above min.y.
		Vector2 finalPosition = new Vector2(
			                                gridArea.min.x.LerpUnclamped( gridArea.max.x, (float) i/(float) ( _seedlingGrid.Width - 1 ) ),
			                                gridArea.min.y.LerpUnclamped( gridArea.max.y, (float) j/(float) ( _seedlingGrid.Height - 1 ) ) );
		
		return finalPosition;
	}
	
	/// <summary>
	/// Gets a set of seedlings that are adjacent to the caller, who's color is the same as the caller's.
	/// </summary>
	private HashSet<SeedlingMatcher> GetAdjacentMatchSetOf( int i, int j )
	{
		SeedlingMatcher core = _seedlingGrid.Get( i, j, inPermitOutOfBounds:false );
		return GetAdjacentMatchSetOf( core );
	}
	
	private HashSet<SeedlingMatcher> GetAdjacentMatchSetOf( SeedlingMatcher core )
	{
		HashSet<SeedlingMatcher> result = new HashSet<SeedlingMatcher>();
		result.Add( core );
		
		GetAdjacentMatchSetOf( core, ref result );
		
		return result;
	}
	
	private void GetAdjacentMatchSetOf( SeedlingMatcher core, ref HashSet<SeedlingMatcher> matches )
	{
		// Depth-first fill. A seedling is added before recursing into it, so each one is visited
		// at most once and the recursion never exceeds the 36 cells.
		foreach( SeedlingMatcher seedling in _seedlingGrid.GetCardinalAdjacent( core ) )
		{
			if ( matches.Contains( seedling ) )
				continue;
			
			// Only same-coloured seedlings are recursed into, so core.Color always equals the
			// tapped seedling's colour.
			if ( seedling.Color != core.Color )
				continue;
			
			matches.Add( seedling );
			GetAdjacentMatchSetOf( seedling, ref matches);
		}
	}
}
