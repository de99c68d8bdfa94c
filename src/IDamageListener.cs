/*
 * Marks components that can be sent a damage notification through Unity's event system.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IDamageListener : IEventSystemHandler {

	void OnDamage ();


}
