/*
 * Builds the hop course as rows parented to bg. Rows alternate between three slots (x -2.5, 0,
 * 2.5) and two slots (x -1.5, 1.5), matching the player's five lanes. Each row gets exactly one
 * grass block, placed diagonally next to the previous row's grass, and every other slot gets a
 * cloud. The grass column is tracked in pathPos, whose meaning depends on the row type, and
 * currentLineThree records whether the last row had three slots. A grass block may carry a clock
 * (5% chance) or, failing that, a coin (_chanceForCoin).
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using System.Globalization;

public class SkyHopController : MinigameControllerBase
{
	public GameObject grassBlock;
	public GameObject cloudBlock;

	[SerializeField]
	public AudioClip _sfxBunnyHop;
	[SerializeField]
	public AudioClip _sfxBunnySwoosh;
	
	public SpriteRenderer[] _thumbArrows;

	private GameObject bg;
	private bool currentLineThree = false;
	private bool genClock = false;
	private bool genCoin = false;
	/// <summary>
	/// Vertical spacing between rows.
	/// </summary>
	public float units = 2.5f;
	/// <summary>
	/// World y of the next row; CreateLine advances it by units + offset.
	/// </summary>
	public float linePos = -4;
	/// <summary>
	/// For three-slot rows, 1 to 3 stand for x -2.5, 0 and 2.5; for two-slot rows, 1 and 2 stand
	/// for x -1.5 and 1.5. The start value 2 matches the centre grass made by CreateLevel.
	/// </summary>
	private int pathPos = 2;
	/// <summary>
	/// 1 marks grass and 0 marks cloud; in two-slot rows index 0 holds -1 and is not placed.
	/// </summary>
	private int[] currentLine = new int[3];
	private float _chanceForCoin = 0.3f;
	
	protected override void Awake()
	{
		base.Awake();
		LoadCoinsAndSpawnBoard();
	}
	
	public void LoadCoinsAndSpawnBoard()
	{
		string tXMLText = File.ReadAllText(RoomController.minigameValuesLocalPath);
		XmlDocument xdMinigameValues = new XmlDocument();
		xdMinigameValues.XmlResolver = null;
		xdMinigameValues.LoadXml(tXMLText);
		
		XmlNodeList tNodeValues = xdMinigameValues.GetElementsByTagName("bunnyHop"); 
		
		if (tNodeValues != null)
		{
			float chanceForCoin;
			// If parsing fails, TryParse outputs 0, leaving coins with a 0 chance.
			float.TryParse( tNodeValues[0]["coinProbability"].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out chanceForCoin );
			_chanceForCoin = chanceForCoin;
		}
	}
	
	protected override void Start()
	{
		base.Start();
		
		bg = GameObject.Find("bg");
		CreateLevel();
		_minigameUIController.HUD_Timer.value = 1f;
		StartTimer();
		
		StartCoroutine( FadeArrowsOut() );
	}
	
	public IEnumerator FadeArrowsOut()
	{
		// Only the first arrow's alpha ends the loop. Each unpaused step removes 0.002, so fading
		// from full alpha takes 500 steps, each lasting at least 0.01 s.
		while( _thumbArrows[0].color.a > 0.0f )
		{
			if (!IsPaused)
			{
				foreach (var arrow in _thumbArrows)
				{
					arrow.color = new Color(1f, 1f, 1f, arrow.color.a - 0.002f);
				} 
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
	
	public void CreateLine(float offset)
	{
		linePos += units+offset;
		float objectUnitDisplacement = 0.5f;
		float randomGen = Random.value;
		
		// The clock is rolled first; the coin is rolled only when no clock was chosen, so a row
		// never gets both.
		if(randomGen <= 0.05f)
		{
			genClock = true;
		}
		if(genClock == false)
		{
			randomGen = Random.value;
			if(randomGen <= _chanceForCoin)
			{
				genCoin = true;
			}
		}
	
		if(currentLineThree)
		{
			// Three-slot to two-slot: from an edge column the only diagonal neighbour is the
			// two-slot on that side, and from the centre the next column is chosen at random.
			if(pathPos == 1)
			{
				currentLine[0] = -1;
				currentLine[1] = 1;
				currentLine[2] = 0;
				
				pathPos = 1;
			} else if(pathPos == 2)
			{
				currentLine[0] = -1;
				currentLine[1] = Random.Range(0, 2);
				currentLine[2] = 0;
				
				if(currentLine[1] == 1)
				{
					pathPos = 1;
				} else
				{
					currentLine[2] = 1;
					pathPos = 2;
				}
			} else if(pathPos == 3)
			{
				currentLine[0] = -1;
				currentLine[1] = 0;
				currentLine[2] = 1;
				pathPos = 2;
			}
			
			GameObject go;
			
			if(currentLine[1] == 0)
			{
				go = Instantiate(cloudBlock, new Vector3(-1.5f, linePos, 0), Quaternion.identity) as GameObject;
			} else
			{
				go = Instantiate(grassBlock, new Vector3(-1.5f, linePos, 0), Quaternion.identity) as GameObject;
				GameObject pickup;
				if(genCoin == true)
				{
					// Coins sit 0.5 above the grass at scale 1.5 and clocks at scale 0.15, both
					// parented to bg so they scroll with the row.
					pickup = Instantiate(coin, new Vector3(-1.5f, linePos+objectUnitDisplacement, 0), Quaternion.identity) as GameObject;
					Utilities.SetUniformLocalScale( pickup.transform, 1.5f );
					pickup.transform.parent = bg.transform;
				} else if(genClock == true)
				{
					pickup = Instantiate(clock, new Vector3(-1.5f, linePos+objectUnitDisplacement, 0), Quaternion.identity) as GameObject;
					Utilities.SetUniformLocalScale( pickup.transform, 0.15f );
					pickup.transform.parent = bg.transform;
				}
			}
			go.transform.parent = bg.transform;
			
			if(currentLine[2] == 0)
			{
				go = Instantiate(cloudBlock, new Vector3(1.5f, linePos, 0), Quaternion.identity) as GameObject;
			} else
			{
				go = Instantiate(grassBlock, new Vector3(1.5f, linePos, 0), Quaternion.identity) as GameObject;
				GameObject pickup;
				if(genCoin == true)
				{
					pickup = Instantiate(coin, new Vector3(1.5f, linePos+objectUnitDisplacement, 0), Quaternion.identity) as GameObject;
					Utilities.SetUniformLocalScale( pickup.transform, 1.5f );
					pickup.transform.parent = bg.transform;
				} else if(genClock == true)
				{			
					
					pickup = Instantiate(clock, new Vector3(1.5f, linePos+objectUnitDisplacement, 0), Quaternion.identity) as GameObject;
					Utilities.SetUniformLocalScale( pickup.transform, 0.15f );
					pickup.transform.parent = bg.transform;
				}
			}
			go.transform.parent = bg.transform;
			
			
			currentLineThree = false;
		} else
		{
			// Two-slot to three-slot: from x -1.5 the grass goes to -2.5 or 0, and from x 1.5 to 0
			// or 2.5, each with a 50/50 choice.
			if(pathPos == 1)
			{
				currentLine[0] = Random.Range(0, 2);
				currentLine[1] = 0;
				currentLine[2] = 0;
		
				if(currentLine[0] == 1)
				{
					pathPos = 1;
				} else
				{
					currentLine[1] = 1;
					pathPos = 2;
				}
			} else if(pathPos == 2)
			{
				currentLine[0] = 0;
				currentLine[1] = Random.Range(0, 2);
				currentLine[2] = 0;
			
				if(currentLine[1] == 1)
				{
					pathPos = 2;
				} else
				{
					currentLine[2] = 1;
					pathPos = 3;
				}
			}
			
			GameObject go;
			
			if(currentLine[0] == 0)
			{
				go = Instantiate(cloudBlock, new Vector3(-2.5f, linePos, 0), Quaternion.identity) as GameObject;
			} else
			{
				go = Instantiate(grassBlock, new Vector3(-2.5f, linePos, 0), Quaternion.identity) as GameObject;
				GameObject pickup;
				if(genCoin == true)
				{
					pickup = Instantiate(coin, new Vector3(-2.5f, linePos+objectUnitDisplacement, 0), Quaternion.identity) as GameObject;
					Utilities.SetUniformLocalScale( pickup.transform, 1.5f );
					pickup.transform.parent = bg.transform;
				} else if(genClock == true)
				{
					pickup = Instantiate(clock, new Vector3(-2.5f, linePos+objectUnitDisplacement, 0), Quaternion.identity) as GameObject;
					Utilities.SetUniformLocalScale( pickup.transform, 0.15f );
					pickup.transform.parent = bg.transform;
				}
			}
			go.transform.parent = bg.transform;
			
			if(currentLine[1] == 0)
			{
				go = Instantiate(cloudBlock, new Vector3(0, linePos, 0), Quaternion.identity) as GameObject;
			} else
			{
				go = Instantiate(grassBlock, new Vector3(0, linePos, 0), Quaternion.identity) as GameObject;
				GameObject pickup;
				if(genCoin == true)
				{
					pickup = Instantiate(coin, new Vector3(0, linePos+objectUnitDisplacement, 0), Quaternion.identity) as GameObject;
					Utilities.SetUniformLocalScale( pickup.transform, 1.5f );
					pickup.transform.parent = bg.transform;
				}else if(genClock)
				{
					pickup = Instantiate(clock, new Vector3(0, linePos+objectUnitDisplacement, 0), Quaternion.identity) as GameObject;
					Utilities.SetUniformLocalScale( pickup.transform, 0.15f );
					pickup.transform.parent = bg.transform;
				}
			}
			go.transform.parent = bg.transform;
			
			if(currentLine[2] == 0)
			{
				go = Instantiate(cloudBlock, new Vector3(2.5f, linePos, 0), Quaternion.identity) as GameObject;
			} else
			{
				go = Instantiate(grassBlock, new Vector3(2.5f, linePos, 0), Quaternion.identity) as GameObject;
				GameObject pickup;
				if(genCoin == true)
				{
					pickup = Instantiate(coin, new Vector3(2.5f, linePos+objectUnitDisplacement, 0), Quaternion.identity) as GameObject;
					Utilities.SetUniformLocalScale( pickup.transform, 1.5f );
					pickup.transform.parent = bg.transform;
				}else if(genClock == true)
				{
					pickup = Instantiate(clock, new Vector3(2.5f, linePos+objectUnitDisplacement, 0), Quaternion.identity) as GameObject;
					Utilities.SetUniformLocalScale( pickup.transform, 0.15f );
					pickup.transform.parent = bg.transform;
				}
			}
			go.transform.parent = bg.transform;
			
			currentLineThree = true;
		}
		// Flags are cleared so a pickup roll affects only this row.
		genCoin = false;
		genClock = false;
	}
	
	void CreateLevel()
	{
		// A single centre grass block acts as the starting three-slot row, so the first generated
		// row is a two-slot one.
		GameObject go = Instantiate(grassBlock, new Vector3(0, linePos, 0), Quaternion.identity) as GameObject;
		go.transform.parent = bg.transform;
		
		currentLine[0] = 0;
		currentLine[1] = 1;
		currentLine[2] = 0;
		
		currentLineThree = true;
		
		CreateLine(0);
		CreateLine(0);
		CreateLine(0);
		CreateLine(0);
		
		// The four rows land at y -1.5, 1, 3.5 and 6, and this step moves linePos to 8.5. Player
		// taps call CreateLine(-units), which keeps linePos at 8.5, so each new row appears one
		// units above the last row after the background drops.
		linePos += units;
	}
}
