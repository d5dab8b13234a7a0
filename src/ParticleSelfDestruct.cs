/*
 * Recycles its GameObject once the child particle system is missing or finished, or once the
 * object has been enabled longer than timeToLive. Each enable resets its age, and a disable
 * outside a level load also recycles it.
 */
using UnityEngine;

public class ParticleSelfDestruct : MonoBehaviour
{
    [SerializeField] public float timeToLive;

    private float _aliveTime;
    private ParticleSystem _particleSystem;

    private void Awake()
    {
        _particleSystem = GetComponentInChildren<ParticleSystem>();
    }

    private void Update()
    {
        if (_particleSystem == null || !_particleSystem.IsAlive() || (_aliveTime > timeToLive && timeToLive > 0f))
        {
            // Age is added only after the check, so recycling on the first frame after enabling
            // leaves it at 0.
            if (_aliveTime <= 0f)
            {
                Debug.LogError("Particle self destructed on its first frame?!? " + this, this);
            }
            gameObject.Recycle();
        }
        _aliveTime += Time.deltaTime;
    }

    private void OnEnable()
    {
        _aliveTime = 0f;
    }

    private void OnDisable()
    {
		if(!Application.isLoadingLevel)
       		gameObject.Recycle();
    }
}
