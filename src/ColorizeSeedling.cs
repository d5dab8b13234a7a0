/*
 * Tints and reskins a SmoothMoves bone-animated seedling. The BoneAnimation is found lazily and
 * cached by the boneAnimation property, which every other method goes through. Start forces yellow
 * and plays the configured animation, SetColor tints four body bones, and SetRandomColor picks one
 * of six preset colors. SetBunny, SetBee and SetBird hide the stem and swap in replacement
 * textures.
 */
using UnityEngine;
using SmoothMoves;



public class ColorizeSeedling : MonoBehaviour
{
	/// <summary>
	/// Cache filled on first use of the boneAnimation property.
	/// </summary>
	private BoneAnimation _boneAnimation;

	[SerializeField]
	private Color _color = new Color ();

	[SerializeField]
	private string _animationName = "idle";

	//seedling colors: red, orange, yellow, blue, green, purple
	public static Color Red = new Color (0.992f,0.000f,0.016f,1);
	public static Color Orange = new Color (0.992f,0.443f,0.000f,1);
	public static Color Yellow = new Color (0.992f,0.816f,0.000f,1);
	public static Color Blue = new Color (0.000f,0.749f,0.992f,1);
	public static Color Green = new Color (0.000f,0.984f,0.424f,1);
	public static Color Purple = new Color (0.984f,0.000f,0.863f,1);

	private BoneAnimation boneAnimation {
		get {
			// A Unity object tests false when it is missing or destroyed, so in either case the
			// lookup runs again.
			if (!_boneAnimation) {

				_boneAnimation = Utilities.GetComponent<SmoothMoves.BoneAnimation> (gameObject, true);
			}

			return _boneAnimation;
		}

	}
	//set example animation after script changes are made
	private void OnValidate() {
		
		// Only in play mode: editing the animation name in the inspector plays it at once if the
		// clip exists, and an unknown name, which gives an index below zero, is ignored.
		if (Application.isPlaying) {
			int index = boneAnimation.GetAnimationClipIndex(_animationName);
			if (index >= 0)
				boneAnimation.Play(_animationName);
		}
	}
	//set default color and animation
	private void Start ()
	{
		
		// This overrides whatever _color was set in the inspector, so every seedling starts
		// yellow.
		_color = Yellow;
		SetColor (_color);
		boneAnimation.Play (_animationName);
	}

	private void Update ()
	{

	}

	/// <summary>
	/// Only these four bones are tinted; every other bone keeps its own color.
	/// </summary>
	public void SetColor(Color color) {
		boneAnimation.SetBoneColor ("Body", color, 1f);
		boneAnimation.SetBoneColor ("Stem", color, 1f);
		boneAnimation.SetBoneColor ("LeftEyelid", color, 1f);
		boneAnimation.SetBoneColor ("RightEyelid", color, 1f);
	}

	//swap tree sprites out for bunny sprites
	public void SetBunny()
	{
		// The stem is hidden and the body replaced, and the tree atlas mouth sprites are mapped to
		// their bunny versions.
		boneAnimation.HideBone ("Stem", true);
		//load bunny over default texture
		boneAnimation.SwapTexture("BasicSeedlingAtlas", "Body","BasicSeedlingAtlas", "bunny-Body");
		//temp mouth textures
		boneAnimation.SwapTexture("TreeAtlas", "mouth-happy-watering-tickle", "BasicSeedlingAtlas", "bunny-mouth-neutral");
		boneAnimation.SwapTexture("TreeAtlas", "Mouth-Neutral", "BasicSeedlingAtlas", "bunny-mouth-neutral");
		boneAnimation.SwapTexture("TreeAtlas", "mouth-sunbathing-dancing", "BasicSeedlingAtlas", "bunny-mouth-sunbathing-dancing");
		boneAnimation.SwapTexture("TreeAtlas", "Mouth-Tired-Open", "BasicSeedlingAtlas", "bunny-mouth-tired-open");
		boneAnimation.SwapTexture("TreeAtlas", "mouth-wilt", "BasicSeedlingAtlas", "bunny-mouth-wilt");
	}

	//swap tree sprites out for bee sprites
	public void SetBee()
	{
		// For the bee only the body is swapped; the mouth textures are left as they are.
		boneAnimation.HideBone ("Stem", true);
		//load bee over default texture

		boneAnimation.SwapTexture("BasicSeedlingAtlas", "Body","BasicSeedlingAtlas", "bee-Body");


	}

	//swap tree sprites out for bird sprites
	public void SetBird()
	{
		boneAnimation.HideBone ("Stem", true);
		//load bird over default texture

		boneAnimation.SwapTexture("BasicSeedlingAtlas", "Body","BasicSeedlingAtlas", "bird-Body");
		//temp mouth textures
		boneAnimation.SwapTexture("TreeAtlas", "mouth-happy-watering-tickle", "BasicSeedlingAtlas", "bird-mouth-neutral");
		boneAnimation.SwapTexture("TreeAtlas", "Mouth-Neutral", "BasicSeedlingAtlas", "bird-mouth-neutral");
		boneAnimation.SwapTexture("TreeAtlas", "mouth-sunbathing-dancing", "BasicSeedlingAtlas", "bird-mouth-sunbathing-dancing");
		boneAnimation.SwapTexture("TreeAtlas", "Mouth-Tired-Open", "BasicSeedlingAtlas", "bird-mouth-tired-open");
		boneAnimation.SwapTexture("TreeAtlas", "mouth-wilt", "BasicSeedlingAtlas", "bird-mouth-wilt");


	}

	public void SetRandomColor()
	{
		// Random.Range with ints excludes 6, giving 0 to 5, one per preset color in declaration
		// order; for example, 3 gives Blue.
		int color1 = Random.Range(0, 6);
		if(color1 == 0)
		{
			SetColor (Red);
		}
		else if(color1 == 1)
		{
			SetColor (Orange);
		}
		else if(color1 == 2)
		{
			SetColor (Yellow);
		}
		else if(color1 == 3)
		{
			SetColor (Blue);
		}
		else if(color1 == 4)
		{
			SetColor (Green);
		}
		else if(color1 == 5)
		{
			SetColor (Purple);
		}
	}


	
}
