/*
 * Lets other code emit one particle per call from the ParticleSystem on this object.
 */
using UnityEngine;

public class ParticleEmitter : MonoBehaviour {

    private ParticleSystem m_ParticleSystem;

    void Awake() {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    public void Emit() {
        m_ParticleSystem.Emit(1);
    }
}
