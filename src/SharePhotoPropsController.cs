using UnityEngine;

/// <summary>
/// Holds the prop sets shown in a shared photo and the label that shows the player's caption.
/// </summary>
public class SharePhotoPropsController : MonoBehaviour {

	public GameObject mainDefaultProps;	// the default props for the photo
	public GameObject baseEditProps;	// the editable UI
	public GameObject editedProps;

	public UILabel customTitle;
	
}
