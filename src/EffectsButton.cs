/*
 * A ProgressButton subclass that adds no members, so all of its behaviour comes from the base
 * class.
 */
using UnityEngine;

public class EffectsButton : ProgressButton
{
}
