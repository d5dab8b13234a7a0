/*
 * Marks a crossing trigger; spawned obstacles get their controller assigned in the manager field.
 */
using UnityEngine;

public class JetCrossPoint : MonoBehaviour {

    public JetController manager;

    private bool _fired = false;
}
