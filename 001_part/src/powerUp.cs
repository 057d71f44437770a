/*
 * Declares a serializable component with no members of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class powerUp : MonoBehaviour
{
}
