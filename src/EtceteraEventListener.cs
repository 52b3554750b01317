/*
 * Empty component that adds no behavior beyond being a MonoBehaviour.
 */
using UnityEngine;
using P31;

public class EtceteraEventListener : MonoBehaviour {}
