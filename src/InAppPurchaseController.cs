using UnityEngine;

/// <summary>
/// Attaching this has no effect; both Unity callbacks are empty.
/// </summary>
public class InAppPurchaseController : MonoBehaviour
{
    #region Unused
    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }
    #endregion
}
