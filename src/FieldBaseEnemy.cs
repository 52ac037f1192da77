/*
 * Declares a subclass of FieldBase with no members of its own.
 */
using UnityEngine;

public class FieldBaseEnemy : FieldBase
{ 
}
