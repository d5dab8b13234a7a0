/*
 * Turns loaded asset bundles into the sprites, textures and materials for each tree species,
 * exposing them as read-only properties. A core bundle supplies three species, and six further
 * bundles supply one species each along with a seedling sprite. Each bundle field must hold a
 * loaded AssetBundle before its matching Extract method runs, since every method calls LoadAsset
 * on it directly. Materials that load get their shader replaced by the shader found under the name
 * "Particles/Alpha Blended", and assets absent from a bundle leave their property null.
 */
using UnityEngine;

public class AssetBundleManager : MonoBehaviour {

	/// <summary>
	/// Backgrounds are set by the Extract methods; each stays null until its method runs, or when
	/// the named asset is absent from the bundle.
	/// </summary>
	public Sprite bg_magnolia {get; private set;}
	public Sprite bg_pine {get; private set;}
	public Sprite bg_eucalyptus {get; private set;}
	public Sprite bg_cherry {get; private set;}
	public Sprite bg_balsam {get; private set;}
	public Sprite bg_jacaranda {get; private set;}
	public Sprite bg_japaneseMaple {get; private set;}
	public Sprite bg_dogwood {get; private set;}
	public Sprite bg_tulip {get; private set;}

	/// <summary>
	/// Seedling sprites exist only for the six species with their own bundles; the core-bundle
	/// species have none.
	/// </summary>
	public Sprite seedlingImg_cherry {get; private set;}
	public Sprite seedlingImg_balsam {get; private set;}
	public Sprite seedlingImg_jacaranda {get; private set;}
	public Sprite seedlingImg_japaneseMaple {get; private set;}
	public Sprite seedlingImg_dogwood {get; private set;}
	public Sprite seedlingImg_tulip {get; private set;}

	/// <summary>
	/// Each texture is paired with a material of the same atlas; only the material is altered after
	/// loading.
	/// </summary>
	public Texture tex_pine {get; private set;}
	public Material mat_pine {get; private set;}
	public Texture tex_magnolia {get; private set;}
	public Material mat_magnolia {get; private set;}
	public Texture tex_eucalyptus {get; private set;}
	public Material mat_eucalyptus {get; private set;}
	public Texture tex_cherry {get; private set;}
	public Material mat_cherry {get; private set;}
	public Texture tex_balsam {get; private set;}
	public Material mat_balsam {get; private set;}
	public Texture tex_jacaranda {get; private set;}
	public Material mat_jacaranda {get; private set;}
	public Texture tex_japaneseMaple {get; private set;}
	public Material mat_japaneseMaple {get; private set;}
	public Texture tex_dogwood {get; private set;}
	public Material mat_dogwood {get; private set;}
	public Texture tex_tulip {get; private set;}
	public Material mat_tulip {get; private set;}

	/// <summary>
	/// Download locations come in iOS and Android pairs, one pair for the core bundle and one per
	/// separately packaged species; as const members they are static and not serialized.
	/// </summary>
	[HideInInspector]
	public const string coreAssetsURL_iOS = "https://bundle-cdn.example/ios/treespeciesassets.unity3d";
	[HideInInspector]
	public const string coreAssetsURL_Android = "https://bundle-cdn.example/android/treespeciesassets.unity3d";
	[HideInInspector]
	public const string assets_balsam_iOS = "https://bundle-cdn.example/ios/ts_balsamassets.unity3d";
	[HideInInspector]
	public const string assets_balsam_Android = "https://bundle-cdn.example/android/ts_balsamassets.unity3d";
	[HideInInspector]
	public const string assets_cherry_iOS = "https://bundle-cdn.example/ios/ts_cherryassets.unity3d";
	[HideInInspector]
	public const string assets_cherry_Android = "https://bundle-cdn.example/android/ts_cherryassets.unity3d";
	[HideInInspector]
	public const string assets_dogwood_iOS = "https://bundle-cdn.example/ios/ts_dogwoodassets.unity3d";
	[HideInInspector]
	public const string assets_dogwood_Android = "https://bundle-cdn.example/android/ts_dogwoodassets.unity3d";
	[HideInInspector]
	public const string assets_jacaranda_iOS = "https://bundle-cdn.example/ios/ts_jacarandaassets.unity3d";
	[HideInInspector]
	public const string assets_jacaranda_Android = "https://bundle-cdn.example/android/ts_jacarandaassets.unity3d";
	[HideInInspector]
	public const string assets_japaneseMaple_iOS = "https://bundle-cdn.example/ios/ts_japanesemapleassets.unity3d";
	[HideInInspector]
	public const string assets_japaneseMaple_Android = "https://bundle-cdn.example/android/ts_japanesemapleassets.unity3d";
	[HideInInspector]
	public const string assets_tulip_iOS = "https://bundle-cdn.example/ios/ts_tulipassets.unity3d";
	[HideInInspector]
	public const string assets_tulip_Android = "https://bundle-cdn.example/android/ts_tulipassets.unity3d";

	/// <summary>
	/// No method here assigns these bundles; the Extract methods only read them, so each must be
	/// set before its method is called, or LoadAsset throws on null.
	/// </summary>
	[HideInInspector]
	public AssetBundle coreAssets;
	[HideInInspector]
	public AssetBundle assets_cherry;
	[HideInInspector]
	public AssetBundle assets_balsam;
	[HideInInspector]
	public AssetBundle assets_jacaranda;
	[HideInInspector]
	public AssetBundle assets_japaneseMaple;
	[HideInInspector]
	public AssetBundle assets_dogwood;
	[HideInInspector]
	public AssetBundle assets_tulip;

	/// <summary>
	/// Loads the three core species from coreAssets by file name and type; a name or type mismatch
	/// makes LoadAsset return null, which the cast passes through rather than throwing.
	/// </summary>
	public void ExtractNecessaryAssets() {
		bg_pine = (Sprite)coreAssets.LoadAsset("pine_background.png", typeof(Sprite));
		bg_magnolia = (Sprite)coreAssets.LoadAsset("magnolia_background.png", typeof(Sprite));
		bg_eucalyptus = (Sprite)coreAssets.LoadAsset("EucalyptusBackground.png", typeof(Sprite));
		tex_pine = (Texture)coreAssets.LoadAsset("PineAtlas.png", typeof(Texture));
		mat_pine = (Material)coreAssets.LoadAsset("PineAtlas.mat", typeof(Material));
		tex_magnolia = (Texture)coreAssets.LoadAsset("MagnoliaAtlas.png", typeof(Texture));
		mat_magnolia = (Material)coreAssets.LoadAsset("MagnoliaAtlas.mat", typeof(Material));
		tex_eucalyptus = (Texture)coreAssets.LoadAsset("EucalyptusAtlas.png", typeof(Texture));
		mat_eucalyptus = (Material)coreAssets.LoadAsset("EucalyptusAtlas.mat", typeof(Material));

		// Null checks keep a missing material from throwing when its shader is set; Shader.Find
		// itself returns null if no shader of that name is included in the build.
		if (mat_pine != null) {
			mat_pine.shader = Shader.Find ("Particles/Alpha Blended");
		}
		if (mat_magnolia != null) {
			mat_magnolia.shader = Shader.Find ("Particles/Alpha Blended");
		}
		if (mat_eucalyptus != null) {
			mat_eucalyptus.shader = Shader.Find ("Particles/Alpha Blended");
		}

	}

	/// <summary>
	/// Same pattern as the core load, applied to one species bundle: background, atlas texture and
	/// material, then the seedling sprite, which the core species lack.
	/// </summary>
	public void ExtractAssets_cherry() {
		bg_cherry = (Sprite)assets_cherry.LoadAsset("CherryBackground.png", typeof(Sprite));
		tex_cherry = (Texture)assets_cherry.LoadAsset("CherryAtlas.png", typeof(Texture));
		mat_cherry = (Material)assets_cherry.LoadAsset("CherryAtlas.mat", typeof(Material));

		if (mat_cherry != null) {
			mat_cherry.shader = Shader.Find ("Particles/Alpha Blended");
		}

		seedlingImg_cherry = (Sprite)assets_cherry.LoadAsset("cherrySeedling.png", typeof(Sprite));
	}

	public void ExtractAssets_balsam() {
		bg_balsam = (Sprite)assets_balsam.LoadAsset("BalsamBackground.png", typeof(Sprite));
		tex_balsam = (Texture)assets_balsam.LoadAsset("BalsamAtlas.png", typeof(Texture));
		mat_balsam = (Material)assets_balsam.LoadAsset("BalsamAtlas.mat", typeof(Material));

		if (mat_balsam != null) {
			mat_balsam.shader = Shader.Find ("Particles/Alpha Blended");
		}

		seedlingImg_balsam = (Sprite)assets_balsam.LoadAsset("balsamSeedling.png", typeof(Sprite));
	}

	public void ExtractAssets_jacaranda() {
		bg_jacaranda = (Sprite)assets_jacaranda.LoadAsset("JacarandaBackground.png", typeof(Sprite));
		tex_jacaranda = (Texture)assets_jacaranda.LoadAsset("JacarandaAtlas.png", typeof(Texture));
		mat_jacaranda = (Material)assets_jacaranda.LoadAsset("JacarandaAtlas.mat", typeof(Material));

		if (mat_jacaranda != null) {
			mat_jacaranda.shader = Shader.Find ("Particles/Alpha Blended");
		}

		seedlingImg_jacaranda = (Sprite)assets_jacaranda.LoadAsset("jacarandaSeedling.png", typeof(Sprite));
	}

	public void ExtractAssets_japaneseMaple() {
		// Writes every asset name in the bundle to the log as a warning before loading, so the
		// exact stored names can be compared with the strings below.
		string[] names = assets_japaneseMaple.GetAllAssetNames();
		foreach (string name in names) {
			Debug.LogWarning(name);
		}
		// LoadAsset matches these names against the bundle's contents; an asset stored under a
		// different name leaves the property null.
		bg_japaneseMaple = (Sprite)assets_japaneseMaple.LoadAsset("JapaneseMapleBackground.png", typeof(Sprite));
		tex_japaneseMaple = (Texture)assets_japaneseMaple.LoadAsset("JapaneseMapleAtlas.png", typeof(Texture));
		mat_japaneseMaple = (Material)assets_japaneseMaple.LoadAsset("JapaneseMapleAtlas.mat", typeof(Material));

		if (mat_japaneseMaple != null) {
			mat_japaneseMaple.shader = Shader.Find ("Particles/Alpha Blended");
		}
		seedlingImg_japaneseMaple = (Sprite)assets_japaneseMaple.LoadAsset("japaneseMapleSeedling.png", typeof(Sprite));
	}

	/// <summary>
	/// Follows the cherry pattern; rerunning any Extract method simply reloads and overwrites the
	/// same properties.
	/// </summary>
	public void ExtractAssets_dogwood() {
		bg_dogwood = (Sprite)assets_dogwood.LoadAsset("DogwoodBackground.png", typeof(Sprite));
		tex_dogwood = (Texture)assets_dogwood.LoadAsset("DogwoodAtlas.png", typeof(Texture));
		mat_dogwood = (Material)assets_dogwood.LoadAsset("DogwoodAtlas.mat", typeof(Material));

		if (mat_dogwood != null) {
			mat_dogwood.shader = Shader.Find ("Particles/Alpha Blended");
		}

		seedlingImg_dogwood = (Sprite)assets_dogwood.LoadAsset("dogwoodSeedling.png", typeof(Sprite));
	}

	/// <summary>
	/// Like every per-species loader, this fills four properties from one bundle; calling it before
	/// assets_tulip is set throws a NullReferenceException.
	/// </summary>
	public void ExtractAssets_tulip() {
		bg_tulip = (Sprite)assets_tulip.LoadAsset("TulipBackground.png", typeof(Sprite));
		tex_tulip = (Texture)assets_tulip.LoadAsset("TulipAtlas.png", typeof(Texture));
		mat_tulip = (Material)assets_tulip.LoadAsset("TulipAtlas.mat", typeof(Material));

		if (mat_tulip != null) {
			mat_tulip.shader = Shader.Find ("Particles/Alpha Blended");
		}

		seedlingImg_tulip = (Sprite)assets_tulip.LoadAsset("tulipSeedling.png", typeof(Sprite));
	}
}
