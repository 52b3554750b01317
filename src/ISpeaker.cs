/*
 * Declares what a speaker exposes: facing direction, renderer, transform, move speed and a list of
 * death quote ids.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ISpeaker 
{
    ISpeaker GetInterface();
    DirectionEnum GetDirection();
	void SetDirection(DirectionEnum direction);
	MeshRenderer GetBodyRenderer();
	Transform GetTransform();
    void MoveInFrontOfUIFadeLayer();
    void SetMoveSpeed(float speed);
    List<int> GetDeathQuoteIdList();
}
