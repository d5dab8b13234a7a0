/*
 * Drives a toy ball in a UI game room. While attached, the ball follows the mouse. Each click on
 * it kicks the ball upward and away from the click point, raises the player's love level and pays
 * coins on every fifth tap. Attach and Detach switch between following the pointer and free
 * physics, and each sets the global gravity. Trigger hits on named walls mirror the ball's
 * velocity and snap it back inside the room. Touching UI Root ends the tap streak and allows room
 * changes again.
 */
using UnityEngine;
using System.Collections.Generic;


public class PlayBallController : MonoBehaviour {

    /// <summary>
    /// Not assigned anywhere in this class, but HideShow needs it set to a ToolController holder.
    /// </summary>
    [HideInInspector]
    public GameObject originalObj;
    public ItemScroller scroller;
    public TreeAnimationController tController;
    public RoomController rController;

    /// <summary>
    /// Set by AttachCorrectSound; it must be called before any tap or wall hit plays a sound.
    /// </summary>
    AudioClip _currentClip;
    public AudioClip basketballSFX;
    public AudioClip golfballSFX;
    public AudioClip pingpongballSFX;
    public AudioClip soccerballSFX;
    public AudioClip tennisballSFX;
    public AudioClip volleyballSFX;
    public AudioClip defaultballSFX;

    /// <summary>
    /// Each tap adds love / 100 to the love level, so 50 adds 0.5.
    /// </summary>
    public float love;
    /// <summary>
    /// Every fifth tap adds coins - 1, so 3 pays 2.
    /// </summary>
    public int coins;

    /// <summary>
    /// While the button is held, this is half the per-frame mouse delta. A move from x=100 to x=140
    /// gives 20.
    /// </summary>
    Vector2 velocity;
    /// <summary>
    /// Holds the mouse position from the previous Update, because it is assigned last in each
    /// frame.
    /// </summary>
    Vector2 prevVelocity;
    Vector3 touchPos;
    bool attached = true;

    float loveTimer;

    PlayerDataController pManager;

    UIWidget gameRoom;

    /// <summary>
    /// Counts Boost calls since the ball last touched UI Root.
    /// </summary>
    int consecutiveTaps;
    static Dictionary<string, int> bbz;

    void Start() {
        velocity = Input.mousePosition;
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        tController = GameObject.Find("Tree").GetComponent<TreeAnimationController>();
        rController = GameObject.Find("UI Root").GetComponent<RoomController>();
        gameRoom = GameObject.Find("GameRoom").GetComponent<UIWidget> ();
    }


    void Update() {
        // X-axis velocity cap
        if (Mathf.Abs (GetComponent<Rigidbody> ().velocity.x) > 1.25f) {
            GetComponent<Rigidbody> ().velocity = new Vector3 (Mathf.Sign (GetComponent<Rigidbody> ().velocity.x) * 1.25f, GetComponent<Rigidbody> ().velocity.y, GetComponent<Rigidbody> ().velocity.z);
        }
        // Screen-to-world conversion makes the ball track the pointer only between Attach and
        // release.
        if (attached) {
            Vector3 tempPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
            transform.position = tempPos;
        }
        // Runs before prevVelocity is updated, so the release point is compared with last frame's
        // position.
        if (Input.GetMouseButtonUp(0)) {
            pManager.SetMouseAttached(false);
            if (attached) {
                attached = false;
                // A release within 10 pixels of the press point counts as a tap, and the ball
                // tweens back. A drag leaves the ball to physics instead.
                if (Vector3.Distance(touchPos, prevVelocity) < 10f) {
                    Detach();
                }
            }
        }
        if (Input.GetMouseButtonDown(0)) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                // Matches by object name, so the ball's GameObject must be named "PlayBall".
                if (hit.transform.gameObject.name == "PlayBall") {
                    Boost();
                    ChallengeController cController = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
                    StartCoroutine (cController.CheckToyChallenge (pManager.currentBall));
                    // Room changes stay locked until OnCollisionEnter sees UI Root.
                    rController.canChangeRooms = false;
                    pManager.SetMouseAttached(true);
                    touchPos = Input.mousePosition;
                }
            }
        }
        if (Input.GetMouseButton (0)) {
            velocity = new Vector2(Input.mousePosition.x - prevVelocity.x, Input.mousePosition.y - prevVelocity.y) / 2f;
        }
        prevVelocity = Input.mousePosition;
    }

    public void Boost()
    {
        AudioSource.PlayClipAtPoint(_currentClip, Vector3.zero);
        // Horizontal screen distance from the ball to the click. A click 60 px right of the ball
        // gives 60, which means an impulse x of -2 and a spin of +60 about z.
        float difference = Input.mousePosition.x - Camera.main.WorldToScreenPoint(new Vector3(transform.position.x, 0f, 0f)).x;
        // Zeroing velocity first makes each tap's impulse the same whatever the fall speed.
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity += new Vector3(0f, 0f, difference);
        print("xForce is: " + (-difference / 35));

        GetComponent<Rigidbody>().AddForce(new Vector3(-difference / 30, 1.5f, 0), ForceMode.Impulse);
        consecutiveTaps++;
        pManager.SetLoveLevel(pManager.GetLoveLevel() + (love / 100f));
        tController.PlayAnim("excited");
        // Streak counts 5, 10, 15 trigger a coin, and the streak resets on landing.
        if (consecutiveTaps % 5 == 0)
        {
            tController.GenerateCoin();
            pManager.AddCoins(coins-1);
        }
    }

    /// <summary>
    /// Looks up the managers again so it works even if called before Start. It lowers gravity and
    /// squares the rotation. It also stops the item scroller so dragging the ball does not scroll
    /// it.
    /// </summary>
    public void Attach(){
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        tController = GameObject.Find("Tree").GetComponent<TreeAnimationController>();
        attached = true;
        Physics.gravity = new Vector3(0, -2.5f, 0);
        transform.eulerAngles = new Vector3(0f, 0f, 0f);
        pManager.SetMouseAttached(attached);
        tController.LookAtBall();
        scroller.SetScrollable(false);
    }

    public void Detach(){
        //Reset to original position
        GetComponent<TweenPosition> ().from = transform.localPosition;
        GetComponent<TweenPosition> ().ResetToBeginning ();
        GetComponent<TweenPosition> ().PlayForward ();
        //Allow physics
        Physics.gravity = PlayerDataController.superOriginalGravity;
        attached = false;
        pManager.SetMouseAttached(attached);
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        tController.StopLook();
    }

    void OnTriggerEnter(Collider other){
        if (other.gameObject.name == "Wall" && !attached) {
            AudioSource.PlayClipAtPoint (_currentClip, Vector3.zero);
        }
        // For a 1000-wide room and a 100-wide collider, the ball is snapped to x=450. Its x
        // velocity is mirrored and its spin grows by its vertical speed, so it cannot stay lodged
        // in the wall.
        if (other.gameObject.name == "RightWall") {
            AudioSource.PlayClipAtPoint (_currentClip, Vector3.zero);
            GetComponent<Rigidbody> ().angularVelocity += new Vector3 (0, 0, -4 * GetComponent<Rigidbody> ().velocity.y);
            transform.localPosition = new Vector3 (gameRoom.localSize.x / 2f - GetComponent<BoxCollider>().size.x / 2f, transform.localPosition.y, 1);
            GetComponent<Rigidbody> ().velocity = new Vector3 (-GetComponent<Rigidbody> ().velocity.x, GetComponent<Rigidbody> ().velocity.y, GetComponent<Rigidbody> ().velocity.z);
        }
        else if (other.gameObject.name == "LeftWall") {
            AudioSource.PlayClipAtPoint (_currentClip, Vector3.zero);
            GetComponent<Rigidbody> ().angularVelocity += new Vector3 (0, 0, 4 * GetComponent<Rigidbody> ().velocity.y);
            transform.localPosition = new Vector3 (-gameRoom.localSize.x / 2f + GetComponent<BoxCollider> ().size.x / 2f, transform.localPosition.y, 1);
            GetComponent<Rigidbody> ().velocity = new Vector3 (-GetComponent<Rigidbody> ().velocity.x, GetComponent<Rigidbody> ().velocity.y, GetComponent<Rigidbody> ().velocity.z);
        }
        // Snaps y to the room height minus the collider height minus 128, then flips the vertical
        // velocity.
        if (other.gameObject.name == "TopWall") {
            AudioSource.PlayClipAtPoint (_currentClip, Vector3.zero);
            GetComponent<Rigidbody> ().angularVelocity += new Vector3 (0, 0, 4 * GetComponent<Rigidbody> ().velocity.x);
            transform.localPosition = new Vector3 (transform.localPosition.x, gameRoom.localSize.y - GetComponent<BoxCollider>().size.y - 128, 1);
            GetComponent<Rigidbody> ().velocity = new Vector3 (GetComponent<Rigidbody> ().velocity.x, -GetComponent<Rigidbody> ().velocity.y, GetComponent<Rigidbody> ().velocity.z);
        }
    }

    void OnCollisionEnter(Collision collision){
        if (collision.transform.gameObject.name == "UI Root") {
            print ("RESET TAPS!");
            consecutiveTaps = 0;
            rController.canChangeRooms = true;
        }
    }

    /// <summary>
    /// Restores the scroller, shows the source tool again and deactivates the ball.
    /// </summary>
    public void HideShow()
    {
        scroller.SetScrollable(true);
        originalObj.GetComponent<ToolController>().Show();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Keys are sprite names. Any unlisted name falls back to defaultballSFX, so a clip is chosen
    /// for every input.
    /// </summary>
    public void AttachCorrectSound(string spriteName) {
        switch (spriteName) {
            case "ball-basketball":
                _currentClip = basketballSFX;
                break;
            case "ball-golf":
                _currentClip = golfballSFX;
                break;
            case "ball-pingpong":
                _currentClip = pingpongballSFX;
                break;
            case "ball-soccer":
                _currentClip = soccerballSFX;
                break;
            case "ball-tennis":
                _currentClip = tennisballSFX;
                break;
            case "ball-volleyball":
                _currentClip = volleyballSFX;
                break;
            default:
                _currentClip = defaultballSFX;
                break;

        }
    }
}
