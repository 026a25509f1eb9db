/*
 * Empty subclass of BrainBase that adds no members and behaves exactly like BrainBase.
 */
using UnityEngine;

public class ActorSession : BrainBase
{
}
