/*
 * Contract for particles that can be initialized, added to the particle factory, and return their
 * GameObject.
 */
using UnityEngine;

public interface IParticle
{
    void Initialize();
    void AddToFactory();
    GameObject GetGameObject();
}
