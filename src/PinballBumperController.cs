/*
 * Makes a bumper react when the Seedling hits it. The hit adds 20 points, shakes the game, and
 * throws the ball back out with an impulse. The bumper switches to its lit sprite and spawns three
 * blur copies that slide in from offsets. Update counts down lightDuration and then restores the
 * dark sprite.
 */
using UnityEngine;

public class PinballBumperController : MonoBehaviour {

    public Sprite bumperDark;
    public Sprite bumperLight;
    public GameObject bumper;

    [HideInInspector]
    public float bumperForce = 35.0f;



    private bool lit;
    private float lightDuration = 0.25f;
    private float lightCounter = 0.25f;
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {

        if(lit){
            lightCounter -= Time.deltaTime;
            // A second hit while lit does not refill the counter, so the bumper dims when the
            // earlier countdown runs out.
            if(lightCounter <= 0){
                bumper.GetComponent<UI2DSprite>().sprite2D = bumperDark;
                lightCounter = lightDuration;
                lit = false;
            }
        }
    }



    void OnCollisionEnter(Collision collision) {

		
		if (collision.gameObject.name == "Seedling") {
            GameObject.Find("GameController").GetComponent<PineballController>().IncrementScore(20);

            GameObject.Find("GameController").GetComponent<PineballController>().Shake();
			// The velocity of the first contact's rigidbody is cleared so the bounce speed does
			// not depend on how fast the ball arrived.
			collision.contacts [0].otherCollider.attachedRigidbody.velocity = new Vector3 (0, 0, 0);
			foreach (ContactPoint contact in collision.contacts) {
				// The ball is pushed opposite each contact normal. With several contacts, their
				// impulses add up.
				contact.otherCollider.attachedRigidbody.AddForce (-1 * contact.normal * bumperForce, ForceMode.Impulse);
					}

            bumper.GetComponent<UI2DSprite>().sprite2D = bumperLight;
            lit = true;

            CreateBlurFrom(bumper, new Vector3(5,-5,0));
            CreateBlurFrom(bumper, new Vector3(-5,-5,0));
            CreateBlurFrom(bumper, new Vector3(0,7,0));
               

            
		}
    }

    public void CreateBlurFrom(GameObject obj, Vector3 from){
        // The clone copies the bumper's TweenPosition and UI2DSprite.
        GameObject go = (GameObject)GameObject.Instantiate(obj);
        go.transform.parent = transform;
        go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        go.transform.localPosition = new Vector3(0,0,0);
        // The tween end is set at the local origin first. The start is set after moving to the
        // offset, so for (5,-5,0) the copy tweens from (5,-5,0) to (0,0,0).
        go.GetComponent<TweenPosition>().SetEndToCurrentValue();
        go.GetComponent<UI2DSprite>().alpha = 0.5f;
        go.GetComponent<UI2DSprite>().depth++;
        go.transform.localPosition = new Vector3(from.x, from.y, from.z);
        go.GetComponent<TweenPosition>().SetStartToCurrentValue();
        go.GetComponent<TweenPosition>().PlayForward();
    }

    public void ClearBumper(){
        Destroy(gameObject);
    }

    public void DestroyMe(GameObject obj){
        Destroy(obj);
    }
    
}
