/*
 * getEvent returns Event.current directly; OnDrawGizmoz stores it in e.
 */
using UnityEngine;

public class EventGrabber : MonoBehaviour {

	private Event e;
	
	public Event getEvent()
	{
		return Event.current;
	}
	
	public void OnDrawGizmoz()
	{
		e = Event.current;
	}
}
