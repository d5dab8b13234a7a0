/*
 * Animates a UILabel counting up one step at a time from its current value toward the target given
 * to StartCountingTo, at countRate steps per second, and stops once the target is reached.
 */
using UnityEngine;

public class CoinsCounter : MonoBehaviour {
    #region public variables
        public UILabel thisLabel;
		public float countRate;
    #endregion

    #region private variables
        private int targetCoins;
        private int currentCoins;
        private float timer;
        private bool isCounting;
    #endregion
		
    #region public methods
        void Awake() {
            targetCoins = 0;
            currentCoins = 0;
            timer = 0f;
            // Awake writes the starting value, so thisLabel must be assigned in the Inspector.
            thisLabel.text = currentCoins.ToString();
        }

       public void Update() {
            if(isCounting) {
                // A step fires once the timer reaches 1/countRate seconds; countRate 20 gives one
                // increment per 0.05 s. The timer isn't advanced on step frames, so real spacing
                // runs slightly longer.
                if(timer >= 1f / countRate) {
                        if (currentCoins < targetCoins) {
                            ++currentCoins;
                            thisLabel.text = currentCoins.ToString();
                            timer = 0f;
                        }
                        else {
                            // A target at or below the current value ends counting without
                            // lowering the number.
                            isCounting = false;
                        }
                }
                else {
                    timer += Time.deltaTime;
                }
            }
        }
		
        public void StartCountingTo(int target) {
            targetCoins = target;
            isCounting = true;
        }
    #endregion
}
