/*
 * Declares what an enterable object exposes: renderer, transform, material, an enter hook and a
 * particle explosion.
 */
using UnityEngine;

public interface IEnterable 
{
	MeshRenderer GetBodyRenderer();
	IEnterable GetInterface();
	Transform GetTransform();
    void SetMaterial(Material mat);
	void CharacterEntered ();
	void ExplodeParticle();
}
