/*
 * MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

    #region public methods

    #endregion

}
