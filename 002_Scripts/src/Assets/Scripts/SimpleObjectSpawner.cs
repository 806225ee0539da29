/*
 * Defines a Unity component with no members, adding no behavior of its own.
 */
using UnityEngine;

public class SimpleObjectSpawner : MonoBehaviour 
{	
}
